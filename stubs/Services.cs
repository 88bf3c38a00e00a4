// Stand-in for the Unity 4 engine: Time, Input, Application, PlayerPrefs, Screen, RenderSettings, Debug, GL, GUI and enums.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine {

public enum KeyCode {
	None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
	Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
	A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
	UpArrow = 273, DownArrow, RightArrow, LeftArrow, PageUp = 280, PageDown = 281,
	RightShift = 303, LeftShift = 304
}
public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
public enum FogMode { Linear = 1, Exponential, ExponentialSquared }
public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
public enum SystemLanguage { English = 10, French = 14, German = 15, Italian = 21, Spanish = 34, Unknown = 42 }
public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

public static class Time {
	public static float deltaTime { get; internal set; }
	public static float unscaledDeltaTime { get; internal set; }
	public static float timeScale { get; set; } = 1;
	/// <summary>
	/// fixedDeltaTime is fixed at 0.02 and read-only here. In Unity, 0.02 is only the default and
	/// the property can be set.
	/// </summary>
	public static float fixedDeltaTime => 0.02f;
}

public static partial class Input {
	static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
	static bool[] mouse = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
	static Dictionary<string, float> axes = new Dictionary<string, float>();
	static List<Touch> touchList = new List<Touch>();
	public static Vector3 mousePosition { get; private set; }
	public static bool multiTouchEnabled { get; set; }
	public static Touch[] touches => touchList.ToArray();
	public static int touchCount => touchList.Count;

	public static bool GetKey(KeyCode key) => keys.Contains(key);
	public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
	public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
	public static bool GetMouseButton(int button) => mouse[button];
	public static bool GetMouseButtonDown(int button) => mouseDown[button];
	public static bool GetMouseButtonUp(int button) => mouseUp[button];
	public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
	public static bool GetButton(string name) => GetAxis(name) != 0;

	public static void SetMousePosition(Vector3 p) => mousePosition = p;
	public static void SetMouseButton(int button, bool down) {
		if (mouse[button] == down) return;
		mouse[button] = down;
		(down ? mouseDown : mouseUp)[button] = true;
	}
	public static void SetKey(KeyCode key, bool down) {
		if (down ? keys.Add(key) : keys.Remove(key)) (down ? keysDown : keysUp).Add(key);
	}
	public static void SetAxis(string name, float value) => axes[name] = value;
	public static void SetTouch(int fingerId, Vector2 position) {
		int i = touchList.FindIndex(t => t.fingerId == fingerId);
		Touch touch = new Touch { fingerId = fingerId, position = position };
		if (i < 0) touchList.Add(touch); else touchList[i] = touch;
	}
	public static void RemoveTouch(int fingerId) => touchList.RemoveAll(t => t.fingerId == fingerId);

	internal static void EndFrame() {
		keysDown.Clear();
		keysUp.Clear();
		mouseDown = new bool[3];
		mouseUp = new bool[3];
	}
	internal static void Reset() {
		EndFrame();
		keys.Clear();
		mouse = new bool[3];
		axes.Clear();
		touchList.Clear();
		mousePosition = Vector3.zero;
		multiTouchEnabled = false;
	}
}

public class AsyncOperation {
	internal string scene;
	public bool allowSceneActivation = true;
	public bool isDone { get; internal set; }
	public float progress => isDone ? 1 : 0.9f;
}

public static class Application {
	public static bool isPlaying => !Engine.EditMode;
	/// <summary>
	/// platform always reports LinuxPlayer, whatever the host. Unity reports the platform actually
	/// running.
	/// </summary>
	public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
	public static int targetFrameRate = -1;
	public static string loadedLevelName { get; internal set; } = "";
	/// <summary>
	/// systemLanguage only ever gives German or English: German when the first locale variable that
	/// is set starts with "de", English otherwise. Unity reads the operating system's language and
	/// can return any SystemLanguage value.
	/// </summary>
	public static SystemLanguage systemLanguage {
		get {
			foreach (string v in new[] { "LANGUAGE", "LC_ALL", "LC_MESSAGES", "LANG" }) {
				string s = Environment.GetEnvironmentVariable(v);
				if (!string.IsNullOrEmpty(s)) return s.StartsWith("de") ? SystemLanguage.German : SystemLanguage.English;
			}
			return SystemLanguage.English;
		}
	}
	public static AsyncOperation LoadLevelAsync(string name) => Engine.pending = new AsyncOperation { scene = name };
	public static void Quit() {
		if (Engine.HasQuit) return;
		foreach (GameObject g in Engine.all.ToArray())
			foreach (Component c in g.comps.ToArray())
				if (c.isOn) Engine.Call(c, "OnApplicationQuit");
		PlayerPrefs.Save();
		Engine.Print("quit");
		Engine.HasQuit = true;
	}
}

public static partial class PlayerPrefs {
	internal static SortedDictionary<string, (string type, string value)> prefs;
	static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS") is string p && p != ""
		? p : System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "prefs");
	static SortedDictionary<string, (string type, string value)> Prefs {
		get {
			if (prefs != null) return prefs;
			prefs = new SortedDictionary<string, (string, string)>(StringComparer.Ordinal);
			if (File.Exists(Path))
				foreach (string line in File.ReadAllLines(Path)) {
					string[] parts = line.TrimEnd('\r').Split(' ', 3);
					if (parts.Length == 3) prefs[parts[1]] = (parts[0], parts[2]);
				}
			return prefs;
		}
	}
	static string Get(string key, string type) => Prefs.TryGetValue(key, out var e) && e.type == type ? e.value : null;
	public static int GetInt(string key, int defaultValue = 0) => int.TryParse(Get(key, "int"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
	public static float GetFloat(string key, float defaultValue = 0) => float.TryParse(Get(key, "float"), NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
	public static string GetString(string key, string defaultValue = "") => Get(key, "string") ?? defaultValue;
	public static void SetInt(string key, int value) => Prefs[key] = ("int", value.ToString(CultureInfo.InvariantCulture));
	public static void SetFloat(string key, float value) => Prefs[key] = ("float", value.ToString(CultureInfo.InvariantCulture));
	public static void SetString(string key, string value) => Prefs[key] = ("string", value);
	public static IEnumerable<string> Lines() => Prefs.Select(e => e.Value.type + " " + e.Key + " " + e.Value.value).ToList();
	public static void Save() {
		Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
		File.WriteAllLines(Path, Lines());
	}
}

public static class Screen {
	/// <summary>
	/// Screen size is fixed at 1280 by 720 here. Unity reports the real resolution of the window or
	/// device.
	/// </summary>
	public static int width => 1280;
	public static int height => 720;
	public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
	public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
}

public static class RenderSettings {
	public static bool fog;
	public static Color fogColor;
	public static float fogDensity, fogStartDistance, fogEndDistance;
	public static FogMode fogMode = FogMode.ExponentialSquared;
}

public static class Debug {
	public static void Log(object message) => Engine.Print("log: " + message);
}

public static class GL {
	/// <summary>
	/// SetRevertBackfacing has an empty body, so the call changes nothing. In Unity it flips which
	/// faces are culled.
	/// </summary>
	public static void SetRevertBackfacing(bool revertBackFaces) { }
}

public class GUIStyleState {
	public Color textColor = Color.black;
}

public class GUIStyle {
	public int fontSize;
	public FontStyle fontStyle;
	public TextAnchor alignment;
	public GUIStyleState normal = new GUIStyleState();
	public GUIStyle() { }
	public GUIStyle(GUIStyle other) {
		fontSize = other.fontSize;
		fontStyle = other.fontStyle;
		alignment = other.alignment;
		normal = new GUIStyleState { textColor = other.normal.textColor };
	}
}

public class GUISkin {
	public GUIStyle label = new GUIStyle();
}

public class RectOffset {
	public int left, right, top, bottom;
	public RectOffset() { }
	public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
}

public static partial class GUI {
	internal static List<string> frame = new List<string>();
	public static List<string> Labels { get; internal set; } = new List<string>();
	public static GUISkin skin = new GUISkin();
	/// <summary>
	/// Label draws nothing and ignores position and style here; it only records the text in frame.
	/// Unity renders the label on screen.
	/// </summary>
	public static void Label(Rect position, string text) => frame.Add(text);
	public static void Label(Rect position, string text, GUIStyle style) => frame.Add(text);
}
}
