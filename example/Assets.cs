// What every scene shares: the bitmap font, the atlas of blank frames, the level loader, the bus, and helpers to make objects, texts, sprites, quads, clips and colliders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The Font and Atlas fields below are shared by every helper here. Text reads Font and Sprite
/// reads Atlas, so a scene must call AddFontAndAtlas before it makes any text or sprite.
/// </summary>
public static class Assets
{
	public static BitmapFont Font;
	public static JALRAVEX_TextureAtlas Atlas;

	/// <summary>
	/// Loads the font from Font.fnt in the program's base directory and creates one 2048×2048 atlas
	/// texture. It then registers the frames that scenes expect up front: a blank frame, five menu
	/// borders, Level01 to Level30, eight colour swatches, and for each medal grade three medal
	/// parts plus one frame per achievement.
	/// </summary>
	public static void AddFontAndAtlas()
	{
		Font = new GameObject("Font").AddComponent<BitmapFont>();
		Font.Descriptor = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Font.fnt"));
		// ParseDescriptor reads the Descriptor assigned on the line above, so these two lines must
		// stay in this order.
		Font.ParseDescriptor();
		Font.Texture = new Texture2D(512, 512);
		Font.Material = Material("Font");
		Font.Material.SetTexture("_MainTex", Font.Texture);
		Atlas = new GameObject("Atlas").AddComponent<JALRAVEX_TextureAtlas>();
		Atlas.Texture = new Texture2D(2048, 2048);
		Atlas.TextureImages = new[] { Atlas.Texture };
		Atlas.TextureSize = new Vector2(2048, 2048);
		Atlas.TextureSizes = new[] { Atlas.TextureSize };
		List<string> names = new List<string> { "Blank.png" };
		for (int i = 0; i < 5; i++) names.Add("MainMenuBorder" + i + ".png");
		for (int i = 1; i <= 30; i++) names.Add("Level" + i.ToString("00") + ".png");
		foreach (string c in new[] { "Red", "Blue", "Green", "Yellow", "White", "Black", "Orange", "Grey" }) names.Add("Color" + c + ".png");
		foreach (string q in new[] { "Bronze", "Silver", "Gold" })
		{
			names.AddRange(new[] { q + "MedalBorder.png", q + "MedalInner.png", q + "MedalFlag.png" });
			// Reads the non-public static AllAchievements array of AchievementTracker through
			// reflection. Each entry yields one frame per grade, such as "<entry>_Gold.png".
			foreach (string a in (string[])typeof(AchievementTracker).GetField("AllAchievements", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
				names.Add(a + "_" + q + ".png");
		}
		Frames(names.ToArray());
	}

	/// <summary>
	/// Gives each new name the next cell of a 32×32 grid, so each cell is 64 pixels of the
	/// 2048-pixel atlas. Names that are already present are skipped, so repeated calls with the
	/// same frame do nothing. Example: the frame with index 33 gets UVX = 33 % 32 / 32 = 0.03125
	/// and UVY = (33 / 32) / 32 = 0.03125. The integer division picks the row before the float
	/// division scales it.
	/// </summary>
	public static void Frames(params string[] names)
	{
		foreach (string name in names)
		{
			if (Atlas.textures.Exists(t => t.name == name)) continue;
			JALRAVEX_Texture frame = ScriptableObject.CreateInstance<JALRAVEX_Texture>();
			int i = Atlas.textures.Count;
			frame.name = name;
			frame.Index = i;
			frame.UVX = i % 32 / 32f;
			frame.UVY = i / 32 / 32f;
			frame.UVW = frame.UVH = 1 / 32f;
			frame.Ratio = 1;
			Atlas.textures.Add(frame);
		}
		// Textures is rebuilt from the textures list after every call, so the array always matches
		// the list.
		Atlas.Textures = Atlas.textures.ToArray();
	}

	/// <summary>
	/// With a null parent the object sits at the root, so x, y and z are then world coordinates.
	/// </summary>
	public static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static BitmapText Text(string name, Transform parent, string text, float x = 0, float y = 0)
	{
		GameObject go = Make(name, parent, x, y);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<MeshFilter>();
		BitmapText t = go.AddComponent<BitmapText>();
		t.Font = Font;
		t.Text = text;
		return t;
	}

	/// <summary>
	/// Registers the frame first, so any frame name works even if AddFontAndAtlas did not list it.
	/// The material is taken from the atlas for texture 0, which is the only entry in
	/// TextureImages.
	/// </summary>
	public static JALRAVEX_Sprite Sprite(string name, Transform parent, string frame, float x = 0, float y = 0)
	{
		Frames(frame);
		JALRAVEX_Sprite s = Make(name, parent, x, y).AddComponent<JALRAVEX_Sprite>();
		s.TextureAtlas = Atlas;
		s.ShaderName = "Unlit/Transparent";
		s.FrameName = frame;
		s.Width = s.Height = 1;
		s.renderer.sharedMaterial = Atlas.GetShaderMaterial(s.ShaderName, "_MainTex", 0);
		return s;
	}

	public static BoxCollider Box(GameObject go, float w, float h, float d = 1)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = new Vector3(w, h, d);
		return box;
	}

	/// <summary>
	/// Each call creates a new material, so objects built with these helpers never share one.
	/// </summary>
	public static Material Material(string name)
	{
		return new Material(Shader.Find("Unlit/Transparent")) { name = name };
	}

	public static LevelLoader Loader(Transform parent = null)
	{
		LevelLoader loader = Make("LevelLoader", parent).AddComponent<LevelLoader>();
		// The loading screen sits one unit behind the loader on z and starts inactive.
		loader.LoadingScreen = Make("LoadingScreen", loader.transform, 0, 0, 1).transform;
		loader.Background = Quad("Background", loader.LoadingScreen);
		loader.Loader = Quad("Loader", loader.LoadingScreen);
		loader.Loader.gameObject.AddComponent<LoadingIndicator>();
		loader.LoadingScreen.gameObject.SetActive(false);
		return loader;
	}

	/// <summary>
	/// Every quad gets its own material named after the object, through Material.
	/// </summary>
	public static MeshRenderer Quad(string name, Transform parent, float x = 0, float y = 0, float z = 0)
	{
		GameObject go = Make(name, parent, x, y, z);
		go.AddComponent<MeshFilter>();
		MeshRenderer r = go.AddComponent<MeshRenderer>();
		r.sharedMaterial = Material(name);
		return r;
	}

	public static AudioClip Clip(string name)
	{
		// The clip carries only its name.
		return new AudioClip { name = name };
	}

	/// <summary>
	/// Builds the bus root at x with a body raised by 1.5 that holds the Rigidbody. The Front and
	/// Rear boxes sit at ±2.5·size on z and are each 5·size deep, so together they cover −5·size to
	/// 5·size. For size 1.5 the centres are at ±3.75 and the span is −7.5 to 7.5.
	/// </summary>
	public static Bus Bus(string name, Transform parent, float x, float size)
	{
		GameObject root = Make(name, parent, x);
		GameObject body = Make("Body", root.transform, 0, 1.5f);
		body.AddComponent<Rigidbody>();
		Transform colliders = Make("CollidersBody", body.transform).transform;
		Box(Make("Front", colliders, 0, 0, 2.5f * size), 2.5f, 3, 5 * size);
		Box(Make("Rear", colliders, 0, 0, -2.5f * size), 2.5f, 3, 5 * size);
		Bus bus = root.AddComponent<Bus>();
		bus.BusModel = Quad("BusModel", root.transform, 0, 1.5f, 0).gameObject;
		bus.BusCollider = body;
		GameObject[] models = new GameObject[4], pivots = new GameObject[4];
		string[] ids = { "FL", "FR", "RL", "RR" };
		for (int i = 0; i < 4; i++)
		{
			// i % 2 puts even i on the left (−1.1) and odd i on the right (1.1). i < 2 puts the
			// first two wheels at the front (+3·size), so the order matches ids: FL, FR, RL, RR.
			// Each pivot hangs at y −1 under the body at 1.5, which is 0.5 above the root, the
			// same height as the wheel quads.
			float wx = i % 2 * 2.2f - 1.1f, z = (i < 2 ? 3 : -3) * size;
			pivots[i] = Make("Pivot_" + ids[i], body.transform, wx, -1, z);
			pivots[i].AddComponent<WheelCollider>();
			models[i] = Quad("Wheel_" + ids[i], root.transform, wx, 0.5f, z).gameObject;
		}
		bus.FrontLeftWheelModel = models[0];
		bus.FrontRightWheelModel = models[1];
		bus.RearLeftWheelModel = models[2];
		bus.RearRightWheelModel = models[3];
		bus.FrontLeftWheelCollider = pivots[0];
		bus.FrontRightWheelCollider = pivots[1];
		bus.RearLeftWheelCollider = pivots[2];
		bus.RearRightWheelCollider = pivots[3];
		bus.FrontWheelSuspensionDistance = bus.RearWheelSuspensionDistance = 0.3f;
		// Mass scales with size, so a size of 1.5 gives 12000.
		bus.BodyMass = 8000 * size;
		bus.GearRatios = new[] { -4f, 4f, 2.5f, 1.6f, 1f };
		bus.IdleRPM = 800;
		bus.MaxRPM = 3000;
		bus.ShiftUpRPM = 2600;
		bus.ShiftDownRPM = 1100;
		// The torque keys run from 0 to 4500 RPM, which reaches past MaxRPM 3000.
		bus.TorqueCurve = new AnimationCurve(new Keyframe(0, 600), new Keyframe(1500, 1000), new Keyframe(3000, 800), new Keyframe(4500, 100));
		return bus;
	}
}
