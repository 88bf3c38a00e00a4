// Stand-in for the Unity 4 engine: the frame loop, messages by reflection, Destroy, Instantiate and scene switching.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public static class Engine {
	public static TextWriter Output = Console.Out;
	public static Action<string> SceneBuilder;
	public static bool EditMode;
	public static bool HasQuit;
	internal static List<GameObject> all = new List<GameObject>();
	internal static List<Object> doomed = new List<Object>();
	internal static bool mute;
	internal static AsyncOperation pending;
	static double fixedTime;
	static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
	static Dictionary<Type, bool> editable = new Dictionary<Type, bool>();
	static Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

	public static void Print(string line) => Output.WriteLine(line);
	public static IEnumerable<GameObject> Objects => all.Where(g => !g.dead).ToList();

	public static void Reset() {
		mute = true;
		foreach (GameObject g in all) {
			g.dead = true;
			foreach (Component c in g.comps) c.dead = true;
		}
		all.Clear();
		doomed.Clear();
		mute = false;
		pending = null;
		fixedTime = 0;
		Time.timeScale = 1;
		Time.deltaTime = Time.unscaledDeltaTime = 0;
		Input.Reset();
		GUI.Labels.Clear();
		PlayerPrefs.prefs = null;
		HasQuit = EditMode = false;
		Application.loadedLevelName = "";
	}

	public static void LoadScene(string name) {
		foreach (GameObject g in all.ToArray())
			if (!g.dead && g.transform.parent == null) DestroyNow(g);
		doomed.Clear();
		Application.loadedLevelName = name;
		Print("scene: " + name);
		mute = true;
		try { SceneBuilder(name); }
		finally { mute = false; }
		foreach (GameObject g in all.ToArray())
			if (!g.dead && g.activeInHierarchy)
				foreach (Component c in g.comps.ToArray())
					if (!c.awoken && !c.dead) { c.awoken = true; Call(c, "Awake"); }
		foreach (GameObject g in all.ToArray())
			foreach (Component c in g.comps.ToArray()) c.Refresh();
	}

	public static void Frame(float dt) {
		if (pending != null && pending.allowSceneActivation) {
			AsyncOperation op = pending;
			pending = null;
			LoadScene(op.scene);
			op.isDone = true;
		}
		Time.unscaledDeltaTime = dt;
		float delta = Time.deltaTime = dt * Time.timeScale;
		Pass(null);
		fixedTime += delta;
		while (fixedTime >= 0.02 - 1e-6) {
			fixedTime -= 0.02;
			Time.deltaTime = 0.02f;
			Pass("FixedUpdate");
		}
		Time.deltaTime = delta;
		Pass("Update");
		Pass("LateUpdate");
		foreach (GameObject g in all.ToArray()) {
			Camera cam = g.GetComponent<Camera>();
			if (g.dead || cam == null || !cam.isOn) continue;
			foreach (string m in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
				foreach (Component c in g.comps.ToArray())
					if (c.isOn) Call(c, m);
		}
		GUI.frame = new List<string>();
		// OnGUI runs once per frame here, whereas Unity can call it several times per frame, once
		// per GUI event.
		Pass("OnGUI");
		GUI.Labels = GUI.frame;
		while (doomed.Count > 0) {
			Object[] list = doomed.ToArray();
			doomed.Clear();
			foreach (Object o in list) DestroyNow(o);
		}
		Input.EndFrame();
	}

	internal static void Pass(string method) {
		foreach (GameObject g in all.ToArray())
			foreach (Component c in g.comps.ToArray()) {
				if (!(c is MonoBehaviour) || c.dead || !c.isOn) continue;
				if (!c.started) {
					c.started = true;
					Call(c, "Start");
					if (c.dead || !c.isOn) continue;
				}
				if (method != null) Call(c, method);
			}
	}

	/// <summary>
	/// Returns the last non-null result, while Unity's SendMessage returns nothing. A message no
	/// component handles is ignored silently, where Unity logs an error by default.
	/// </summary>
	public static object Send(GameObject go, string method, params object[] args) {
		object result = null;
		if (go == null || !go.activeInHierarchy) return null;
		foreach (Component c in go.comps.ToArray())
			if (c.isOn) result = Call(c, method, args) ?? result;
		return result;
	}

	internal static object Call(Component c, string name, params object[] args) {
		if (mute || !(c is MonoBehaviour)) return null;
		Type type = c.GetType();
		if (EditMode) {
			if (!editable.TryGetValue(type, out bool e)) editable[type] = e = type.IsDefined(typeof(ExecuteInEditMode), true);
			if (!e) return null;
		}
		if (!methods.TryGetValue((type, name), out MethodInfo mi)) {
			for (Type t = type; mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
				mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
			methods[(type, name)] = mi;
		}
		if (mi == null) return null;
		try {
			return mi.Invoke(c, mi.GetParameters().Length == 0 ? null : new[] { args.Length > 0 ? args[0] : null });
		} catch (Exception e) {
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			Print("exception in " + type.Name + "." + name + ": " + e.Message);
			return null;
		}
	}

	internal static void RefreshTree(GameObject g) {
		foreach (Component c in g.comps.ToArray()) c.Refresh();
		foreach (Transform k in g.transform.kids.ToArray()) RefreshTree(k.gameObject);
	}

	internal static void Doom(Object o) {
		if (!doomed.Contains(o)) doomed.Add(o);
	}

	internal static void DestroyNow(Object o) {
		if ((object)o == null || o.dead) return;
		if (o is GameObject g) {
			List<GameObject> tree = new List<GameObject>();
			Collect(g, tree);
			foreach (GameObject x in tree)
				foreach (Component c in x.comps.ToArray())
					if (c.isOn) { c.isOn = false; Call(c, "OnDisable"); }
			foreach (GameObject x in tree) {
				foreach (Component c in x.comps.ToArray()) {
					if (c.awoken) Call(c, "OnDestroy");
					c.dead = true;
				}
				x.dead = true;
			}
			Transform p = g.transform.parent;
			if (p != null) p.kids.Remove(g.transform);
			all.RemoveAll(x => x.dead);
		} else if (o is Component c) {
			// Destroying a Transform is ignored without a word here, whereas Unity refuses it with
			// an error.
			if (c is Transform) return;
			if (c.isOn) { c.isOn = false; Call(c, "OnDisable"); }
			if (c.awoken) Call(c, "OnDestroy");
			c.dead = true;
			c.go.comps.Remove(c);
		} else o.dead = true;
	}

	static void Collect(GameObject g, List<GameObject> list) {
		list.Add(g);
		foreach (Transform k in g.transform.kids) Collect(k.gameObject, list);
	}

	internal static Object Clone(Object o, Vector3? position, Quaternion rotation) {
		if (o is Component comp) {
			GameObject copy = (GameObject)Clone(comp.gameObject, position, rotation);
			return copy.comps[comp.gameObject.comps.IndexOf(comp)];
		}
		if (!(o is GameObject src)) {
			Object c = o.Copy();
			c.name = o.name + "(Clone)";
			return c;
		}
		Dictionary<Object, Object> map = new Dictionary<Object, Object>();
		GameObject root = CloneTree(src, map);
		foreach (Object n in map.Values)
			if (n is Component c && !(c is Transform)) Remap(c, map);
		Transform t = root.transform;
		t.localPosition = position ?? src.transform.position;
		t.localRotation = position.HasValue ? rotation : src.transform.rotation;
		root.name = src.name + "(Clone)";
		if (!mute) RefreshTree(root);
		return root;
	}

	static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map) {
		GameObject g = new GameObject(src.name, false);
		g.active = src.active;
		map[src] = g;
		foreach (Component c in src.comps) {
			Component n = (Component)c.Copy();
			n.go = g;
			n.awoken = n.isOn = n.started = false;
			if (n is Transform t) {
				t.par = null;
				t.kids = new List<Transform>();
				g.transform = t;
			}
			n.Cloned();
			g.comps.Add(n);
			map[c] = n;
		}
		foreach (Transform k in src.transform.kids) {
			Transform nk = CloneTree(k.gameObject, map).transform;
			nk.par = g.transform;
			g.transform.kids.Add(nk);
		}
		return g;
	}

	static void Remap(Object o, Dictionary<Object, Object> map) {
		Type type = o.GetType();
		if (!fields.TryGetValue(type, out FieldInfo[] list)) {
			List<FieldInfo> found = new List<FieldInfo>();
			for (Type t = type; t != typeof(Object); t = t.BaseType)
				found.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
			fields[type] = list = found.ToArray();
		}
		foreach (FieldInfo f in list) {
			object v = f.GetValue(o);
			if (v is Object x && map.TryGetValue(x, out Object y)) f.SetValue(o, y);
			else if (v is Array a && a.Rank == 1) {
				Array b = (Array)a.Clone();
				for (int i = 0; i < b.Length; i++)
					if (b.GetValue(i) is Object e && map.TryGetValue(e, out Object m)) b.SetValue(m, i);
				f.SetValue(o, b);
			} else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l) n.Add(e is Object eo && map.TryGetValue(eo, out Object m) ? m : e);
				f.SetValue(o, n);
			}
		}
	}
}
}
