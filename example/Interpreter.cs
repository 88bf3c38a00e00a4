// The player's command interpreter: starts a scene, runs frames and takes the typed commands of design.md "The player".
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class Interpreter
{
	/// <summary>
	/// DeclaredOnly makes each reflection call see one type only. Component, Member and Send
	/// therefore walk BaseType themselves to find inherited members.
	/// </summary>
	const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
	TextWriter output;
	/// <summary>
	/// Sets both the length of one simulated frame (1/fps seconds) and how "wait" turns seconds
	/// into frames.
	/// </summary>
	float fps = 60;

	public Interpreter(TextWriter output)
	{
		this.output = output;
	}

	/// <summary>
	/// Resets the engine, then returns every static field to its initial state before loading the
	/// scene. The scan covers all types in MainGame's assembly and the global-namespace types of
	/// AdMob's assembly. Open generic types and names that start with '&lt;' are skipped.
	/// </summary>
	public void Start(string scene, bool edit)
	{
		Engine.Reset();
		foreach (Type t in typeof(MainGame).Assembly.GetTypes().Concat(typeof(AdMob).Assembly.GetTypes().Where(t => t.Namespace == null)))
		{
			if (t.ContainsGenericParameters || t.Name.StartsWith("<")) continue;
			// Clears every static field that is neither const nor readonly.
			foreach (FieldInfo f in t.GetFields(Members & ~BindingFlags.Instance))
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			// Reruns the static constructor through a delegate built on its function pointer. The
			// fields just cleared get their declared initial values again, as on a first load.
			if (t.TypeInitializer != null) ((Action)Activator.CreateInstance(typeof(Action), null, t.TypeInitializer.MethodHandle.GetFunctionPointer()))();
		}
		// EditMode, SceneBuilder and Output must be set before LoadScene, which builds the scene.
		Engine.EditMode = edit;
		Engine.SceneBuilder = Scenes.Build;
		Engine.Output = output;
		Engine.LoadScene(scene);
	}

	/// <summary>
	/// Executes lines until input ends or a command ends the game. If the script ran out without
	/// quitting, Application.Quit is called.
	/// </summary>
	public void Run(TextReader input)
	{
		string line;
		while ((line = input.ReadLine()) != null && Execute(line)) { }
		if (!Engine.HasQuit) Application.Quit();
	}

	/// <summary>
	/// Returns false once the engine has quit, so Run stops reading. Blank lines and lines whose
	/// first word starts with '#' are skipped. A failing command only prints "error: …", and later
	/// lines still run. Errors thrown inside reflected calls are unwrapped to their inner message.
	/// </summary>
	public bool Execute(string line)
	{
		List<string> a = Words(line);
		if (Engine.HasQuit) return false;
		if (a.Count == 0 || a[0].StartsWith("#")) return true;
		try
		{
			Command(a);
		}
		catch (Exception e)
		{
			if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
			output.WriteLine("error: " + e.Message);
		}
		return !Engine.HasQuit;
	}

	void Command(List<string> a)
	{
		// A missing argument such as a[1] throws, and Execute reports it as an error.
		string c = a[0];
		// The frame count is seconds × fps, rounded. Example: "wait 1.5" at 60 fps runs 90 frames.
		if (c == "wait") Frames((int)Math.Round(Number(a[1]) * fps));
		else if (c == "fps") fps = Number(a[1]);
		else if (c == "click" || c == "drag")
		{
			Vector3 p = ScreenPoint(Find(a[1]));
			Input.SetMousePosition(p);
			Input.SetMouseButton(0, true);
			Frames(1);
			// A drag moves the pointer in ten equal x steps, one frame each. Example: "drag X 100"
			// visits p+10, p+20 and so on up to p+100. With the press and release frames, a click
			// takes 2 frames and a drag takes 12.
			for (int i = 1; c == "drag" && i <= 10; i++)
			{
				Input.SetMousePosition(p + new Vector3(Number(a[2]) * i / 10, 0, 0));
				Frames(1);
			}
			Input.SetMouseButton(0, false);
			Frames(1);
		}
		else if (c == "key") Input.SetKey(Key(a[1]), a[2] == "down");
		else if (c == "tap")
		{
			Input.SetKey(Key(a[1]), true);
			Frames(1);
			Input.SetKey(Key(a[1]), false);
			Frames(1);
		}
		else if (c == "axis") Input.SetAxis(a[1], Number(a[2]));
		else if (c == "finger")
		{
			Vector3 p = ScreenPoint(Find(a[2]));
			// Offsets apply only when both are given (five words). With just one offset, both are
			// taken as 0.
			Input.SetTouch((int)Number(a[1]), new Vector2(p.x + (a.Count > 4 ? Number(a[3]) : 0), p.y + (a.Count > 4 ? Number(a[4]) : 0)));
			Frames(1);
		}
		else if (c == "lift")
		{
			Input.RemoveTouch((int)Number(a[1]));
			Frames(1);
		}
		else if (c == "move") Find(a[1]).transform.position = new Vector3(Number(a[2]), Number(a[3]), Number(a[4]));
		else if (c == "trigger") Engine.Send(Find(a[2]), a[1] == "enter" ? "OnTriggerEnter" : "OnTriggerExit", Collider(Find(a[3])));
		else if (c == "collide") Engine.Send(Find(a[1]), "OnCollisionEnter", new Collision { collider = Collider(Find(a[2])) });
		else if (c == "wheels")
		{
			foreach (GameObject go in Engine.Objects)
				foreach (WheelCollider w in go.GetComponents<WheelCollider>())
					w.SetContact(a[1] == "on", a.Count > 2 ? Number(a[2]) : 0);
		}
		else if (c == "set" || c == "get")
		{
			// The first path segment names a component type or "GameObject"; the other segments
			// are fields, properties, list indices or dictionary keys. "set" stops one segment
			// early and assigns the last one. Example: "set Bus0 Bus.BodyMass 9000" finds the Bus
			// component, skips the loop, and sets BodyMass to 9000f. "get Bus0 Bus.GearRatios.1"
			// walks to the array, takes index 1 and prints 4.
			string[] path = a[2].Split('.');
			object o = Component(Find(a[1]), path[0]);
			int last = c == "set" ? path.Length - 1 : path.Length;
			for (int i = 1; i < last; i++) o = Value(o, path[i]);
			if (c == "get") output.WriteLine(a[1] + " " + a[2] + " = " + Format(o));
			else
			{
				MemberInfo m = Member(o.GetType(), path[last]);
				if (m is FieldInfo f) f.SetValue(o, Convert(a[3], f.FieldType));
				else ((PropertyInfo)m).SetValue(o, Convert(a[3], ((PropertyInfo)m).PropertyType));
			}
		}
		else if (c == "send") Send(Find(a[1]), a[1], a[2]);
		else if (c == "count") output.WriteLine(a[1] + " " + Matches(a[1]).Count(g => g.activeInHierarchy));
		else if (c == "where")
		{
			GameObject go = Find(a[1]);
			Renderer r = go.GetComponent<Renderer>();
			output.WriteLine(a[1] + " position " + go.transform.position + " rotation " + go.transform.eulerAngles + " scale " + go.transform.lossyScale
				+ " active " + go.activeInHierarchy + " renderer " + (r == null ? "none" : r.enabled.ToString()));
		}
		else if (c == "show")
		{
			output.WriteLine("scene: " + Application.loadedLevelName);
			// Lists the text objects whose MeshRenderer is enabled and whose object is active,
			// each with its full path, then the GUI labels.
			foreach (GameObject go in Engine.Objects)
			{
				BitmapText t = go.GetComponent<BitmapText>();
				MeshRenderer r = go.GetComponent<MeshRenderer>();
				if (t != null && r != null && r.enabled && go.activeInHierarchy) output.WriteLine("text " + Path(go.transform) + " \"" + t.Text + "\"");
			}
			foreach (string label in GUI.Labels) output.WriteLine("gui \"" + label + "\"");
		}
		else if (c == "prefs") foreach (string line in PlayerPrefs.Lines()) output.WriteLine(line);
		else if (c == "quit") Application.Quit();
		else throw new Exception("unknown command " + c);
	}

	void Frames(int n)
	{
		// Stops early once the engine has quit, so a long wait cannot step a closed game.
		for (int i = 0; i < n && !Engine.HasQuit; i++) Engine.Frame(1 / fps);
	}

	/// <summary>
	/// Splits on spaces and tabs. A word that starts with a double quote runs to the next quote and
	/// keeps its spaces. An unclosed quote runs to the end of the line. Example: set A B "x y"
	/// gives set, A, B, x y. Setting i to end lets the loop's i++ skip the closing quote or the
	/// separator.
	/// </summary>
	static List<string> Words(string line)
	{
		List<string> words = new List<string>();
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] == ' ' || line[i] == '\t') continue;
			int end = line[i] == '"' ? line.IndexOf('"', i + 1) : line.IndexOfAny(new[] { ' ', '\t' }, i);
			if (end < 0) end = line.Length;
			words.Add(line[i] == '"' ? line.Substring(i + 1, end - i - 1) : line.Substring(i, end - i));
			i = end;
		}
		return words;
	}

	static float Number(string s)
	{
		// Always parses with a dot as the decimal point, whatever the machine's locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	static KeyCode Key(string s)
	{
		// Key names match KeyCode members without regard to case.
		return (KeyCode)Enum.Parse(typeof(KeyCode), s, true);
	}

	/// <summary>
	/// Drops any "#n" suffix, then matches each object whose name equals the last part and whose
	/// direct parents match the earlier parts in turn. The first part need not be a root. Example:
	/// "Menu/PlayButton" finds a PlayButton directly under any object named Menu.
	/// </summary>
	static List<GameObject> Matches(string name)
	{
		string[] parts = name.Split('#')[0].Split('/');
		return Engine.Objects.Where(g => Is(g.transform, parts, parts.Length - 1)).ToList();
	}

	static bool Is(Transform t, string[] parts, int i)
	{
		return t.name == parts[i] && (i == 0 || t.parent != null && Is(t.parent, parts, i - 1));
	}

	/// <summary>
	/// Prefers active matches and falls back to inactive ones only when none is active. "#n" picks
	/// the zero-based nth match in Engine.Objects order. A number past the end gives "no object",
	/// and a non-number after '#' fails to parse.
	/// </summary>
	static GameObject Find(string name)
	{
		List<GameObject> all = Matches(name);
		List<GameObject> active = all.Where(g => g.activeInHierarchy).ToList();
		List<GameObject> pool = active.Count > 0 ? active : all;
		int n = name.Contains('#') ? int.Parse(name.Split('#')[1]) : 0;
		if (n >= pool.Count) throw new Exception("no object " + name);
		return pool[n];
	}

	static string Path(Transform t)
	{
		// Builds the '/'-joined path from the root, the same form that Matches accepts.
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}

	static Collider Collider(GameObject go)
	{
		// Uses the object's own collider first, else the first collider among its children,
		// inactive ones included.
		return go.GetComponent<Collider>() ?? go.GetComponentsInChildren<Collider>(true).FirstOrDefault();
	}

	/// <summary>
	/// Looks for a camera in this order: one on the object or its nearest ancestor (so GUI parts
	/// use the GUI camera), then the object named "Main Camera", then any enabled camera on an
	/// active object. It projects the collider's bounds centre, or the position if the object has
	/// no collider.
	/// </summary>
	static Vector3 ScreenPoint(GameObject go)
	{
		Collider col = Collider(go);
		Camera cam = null;
		for (Transform t = go.transform; t != null && cam == null; t = t.parent) cam = t.GetComponent<Camera>();
		if (cam == null) cam = Engine.Objects.Where(g => g.name == "Main Camera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(k => k != null);
		if (cam == null) cam = Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(k => k != null && k.enabled);
		if (cam == null) throw new Exception("no camera shows " + go.name);
		return cam.WorldToScreenPoint(col != null ? col.bounds.center : go.transform.position);
	}

	static object Component(GameObject go, string type)
	{
		// Matches a type name anywhere in a component's base chain, so "Collider" finds a
		// BoxCollider. The first component in order wins.
		if (type == "GameObject") return go;
		foreach (Component c in go.GetComponents<Component>())
			for (Type t = c.GetType(); t != null; t = t.BaseType)
				if (t.Name == type) return c;
		throw new Exception("no " + type + " on " + go.name);
	}

	static MemberInfo Member(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
			foreach (MemberInfo m in t.GetMember(name, Members))
				if (m is FieldInfo || m is PropertyInfo) return m;
		throw new Exception("no member " + name + " in " + type.Name);
	}

	static object Value(object o, string name)
	{
		// A numeric segment indexes into lists and arrays. A dictionary key is used only when
		// present, otherwise the member lookup runs.
		if (o is IList list && int.TryParse(name, out int i)) return list[i];
		if (o is IDictionary map && map.Contains(name)) return map[name];
		MemberInfo m = Member(o.GetType(), name);
		return m is FieldInfo f ? f.GetValue(o) : ((PropertyInfo)m).GetValue(o);
	}

	static object Convert(string s, Type type)
	{
		// Enums are parsed by name without regard to case; other types go through ChangeType, so
		// "true" becomes a bool and "2.5" a float. Types that ChangeType cannot convert throw, and
		// the command reports an error.
		if (type.IsEnum) return Enum.Parse(type, s, true);
		return System.Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
	}

	static string Format(object o)
	{
		// The second test uses Unity's overloaded ==, so a destroyed object also prints "null".
		if (o == null || o is UnityEngine.Object u && u == null) return "null";
		if (o is string) return "\"" + o + "\"";
		if (o is IList list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
		return System.Convert.ToString(o, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Calls a parameterless instance method with that name on every component that has one. For
	/// each component the most derived declaration wins. Non-void results are printed. An exception
	/// in one component is printed and the others still run. The error is raised only when no
	/// component had the method.
	/// </summary>
	void Send(GameObject go, string name, string method)
	{
		bool found = false;
		foreach (Component c in go.GetComponents<Component>())
		{
			MethodInfo mi = null;
			for (Type t = c.GetType(); t != null && mi == null; t = t.BaseType)
				mi = t.GetMethods(Members & ~BindingFlags.Static).FirstOrDefault(m => m.Name == method && m.GetParameters().Length == 0);
			if (mi == null) continue;
			found = true;
			try
			{
				object result = mi.Invoke(c, null);
				if (mi.ReturnType != typeof(void)) output.WriteLine(name + " " + method + " = " + Format(result));
			}
			catch (TargetInvocationException e)
			{
				output.WriteLine("exception in " + c.GetType().Name + "." + method + ": " + e.InnerException.Message);
			}
		}
		if (!found) throw new Exception("no method " + method + " on " + go.name);
	}
}
