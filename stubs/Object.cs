// Stand-in for the Unity 4 engine: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject, attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine {

[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
/// <summary>
/// RequireComponent here takes a single type. Unity's version also has constructors for two and
/// three types; this AddComponent reads only m_Type0.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute {
	public Type m_Type0;
	public RequireComponent(Type type) { m_Type0 = type; }
}

public class Object {
	internal bool dead;
	string _name = "";
	internal virtual Object Named => this;
	public string name { get => Named._name; set => Named._name = value; }
	internal Object Copy() => (Object)MemberwiseClone();

	static bool Eq(Object a, Object b) {
		if ((object)a == null) return (object)b == null || b.dead;
		if ((object)b == null) return a.dead;
		return ReferenceEquals(a, b);
	}
	public static bool operator ==(Object a, Object b) => Eq(a, b);
	public static bool operator !=(Object a, Object b) => !Eq(a, b);
	public static implicit operator bool(Object o) => !Eq(o, null);
	public override bool Equals(object o) => Eq(this, o as Object) && (o == null || o is Object);
	public override int GetHashCode() => base.GetHashCode();
	public override string ToString() => name + " (" + GetType().Name + ")";

	public static void Destroy(Object o) { if (o) Engine.Doom(o); }
	public static void DestroyImmediate(Object o) => Engine.DestroyNow(o);
	public static Object Instantiate(Object o) => Engine.Clone(o, null, Quaternion.identity);
	public static Object Instantiate(Object o, Vector3 position, Quaternion rotation) => Engine.Clone(o, position, rotation);
	public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
	public static Object FindObjectOfType(Type type) {
		foreach (GameObject g in Engine.all)
			if (!g.dead && g.activeInHierarchy)
				foreach (Component c in g.comps)
					if (type.IsInstanceOfType(c) && !c.dead) return c;
		return null;
	}
}

public sealed class GameObject : Object {
	internal List<Component> comps = new List<Component>();
	internal bool active = true;
	Transform _transform;
	public GameObject() : this("New Game Object") { }
	public GameObject(string name) : this(name, true) { }
	internal GameObject(string name, bool withTransform) {
		this.name = name;
		Engine.all.Add(this);
		if (withTransform) AddComponent<Transform>();
	}
	public Transform transform { get => _transform; internal set => _transform = value; }
	public GameObject gameObject => this;
	public bool activeSelf => active;
	public bool activeInHierarchy => active && !dead && (transform == null || transform.parent == null || transform.parent.gameObject.activeInHierarchy);
	public void SetActive(bool value) {
		if (active == value) return;
		active = value;
		Engine.RefreshTree(this);
	}

	public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
	public Component AddComponent(Type type) {
		foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
			if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
		Component c = (Component)Activator.CreateInstance(type, true);
		c.go = this;
		if (c is Transform t) _transform = t;
		comps.Add(c);
		c.Refresh();
		return c;
	}
	public Component GetComponent(Type type) {
		foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
		return null;
	}
	public T GetComponent<T>() {
		foreach (Component c in comps) if (c is T t) return t;
		return default(T);
	}
	public T[] GetComponents<T>() {
		List<T> list = new List<T>();
		foreach (Component c in comps) if (c is T t) list.Add(t);
		return list.ToArray();
	}
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
		List<T> list = new List<T>();
		Collect(this, includeInactive, list);
		return list.ToArray();
	}
	static void Collect<T>(GameObject g, bool inactive, List<T> list) {
		if (!inactive && !g.activeInHierarchy) return;
		foreach (Component c in g.comps) if (c is T t) list.Add(t);
		foreach (Transform k in g.transform.kids) Collect(k.gameObject, inactive, list);
	}

	public static GameObject Find(string name) {
		string[] path = name.Trim('/').Split('/');
		foreach (GameObject g in Engine.all) {
			if (g.dead || !g.activeInHierarchy || g.name != path[path.Length - 1]) continue;
			Transform t = g.transform;
			int i = path.Length - 1;
			while (i > 0 && t.parent != null && t.parent.name == path[i - 1]) { t = t.parent; i--; }
			if (i == 0 && (!name.StartsWith("/") || t.parent == null)) return g;
		}
		return null;
	}

	public Rigidbody rigidbody => GetComponent<Rigidbody>();
	public Camera camera => GetComponent<Camera>();
	public Renderer renderer => GetComponent<Renderer>();
	public Collider collider => GetComponent<Collider>();
	public Light light => GetComponent<Light>();
	public AudioSource audio => GetComponent<AudioSource>();
	public ParticleSystem particleSystem => GetComponent<ParticleSystem>();
}

public class Component : Object {
	internal GameObject go;
	internal bool en = true, awoken, isOn, started;
	internal override Object Named => go;
	public GameObject gameObject => go;
	public Transform transform => go.transform;
	public T GetComponent<T>() => go.GetComponent<T>();
	public Component GetComponent(Type type) => go.GetComponent(type);
	public T[] GetComponents<T>() => go.GetComponents<T>();
	public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	public Rigidbody rigidbody => go.rigidbody;
	public Camera camera => go.camera;
	public Renderer renderer => go.renderer;
	public Collider collider => go.collider;
	public Light light => go.light;
	public AudioSource audio => go.audio;
	public ParticleSystem particleSystem => go.particleSystem;

	internal virtual void Cloned() { }
	internal void Refresh() {
		if (Engine.mute || dead) return;
		bool act = go.activeInHierarchy;
		if (act && !awoken) {
			awoken = true;
			Engine.Call(this, "Awake");
			if (dead) return;
		}
		bool on = act && en;
		if (on != isOn) {
			isOn = on;
			Engine.Call(this, on ? "OnEnable" : "OnDisable");
		}
	}
}

public class Behaviour : Component {
	public bool enabled { get => en; set { if (en == value) return; en = value; Refresh(); } }
}

public class MonoBehaviour : Behaviour { }

public class ScriptableObject : Object {
	/// <summary>
	/// CreateInstance only runs the constructor. Unity's CreateInstance also calls the new
	/// ScriptableObject's Awake and OnEnable, which never run here.
	/// </summary>
	public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
}
}
