// The tool scenes: Showcase (bus viewer), TestTrack (driving test bed) and Editor (edit-mode tools, texts, sprites).
using UnityEngine;

public static class ShowcaseScene
{
	public static void Build()
	{
		Camera cam = Assets.Make("Main Camera", null, 20, 5, 20).AddComponent<Camera>();
		Light light = Assets.Make("Light", null, 15, 10, 15).AddComponent<Light>();
		GameObject[] busses = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			// Only Bus1 gets 0 as its second coordinate. Bus2 and Bus3 both get -20 and equal
			// other arguments, so those two start at the same spot.
			busses[i] = Assets.Make("Bus" + (i + 1), null, 0, i == 0 ? 0 : -20, 0);
			busses[i].AddComponent<MeshRenderer>();
			// Every bus gets the same 2.5 by 3 by 10 box, after its MeshRenderer is added.
			Assets.Box(busses[i], 2.5f, 3, 10);
		}
		// The cycler is the one behaviour built here, and it receives the camera, all three busses
		// and the light.
		Showcase_Cycler cycler = Assets.Make("Showcase", null).AddComponent<Showcase_Cycler>();
		cycler.MovingCamera = cam;
		cycler.Busses = busses;
		cycler.light = light;
	}
}

public static class TestTrackScene
{
	/// <summary>
	/// Builds a 200 by 200 ground, three busses of which only the first is flagged as the player,
	/// an orbit camera, the first bus's cockpit cameras and mirrors, a box pyramid and the input
	/// manager.
	/// </summary>
	public static void Build()
	{
		Assets.Box(Assets.Make("Ground", null, 0, -0.5f, 0), 200, 1, 200);
		Bus[] busses = { MakeBus("Bus1", 0, true), MakeBus("Bus2", 10, false), MakeBus("Bus3", 20, false) };
		Camera main = Assets.Make("Main Camera", null, 0, 5, -12).AddComponent<Camera>();
		CameraRotateAround around = main.gameObject.AddComponent<CameraRotateAround>();
		// The orbit camera follows busses[0]. CameraRotateAround overwrites the start position (0,
		// 5, -12) in every LateUpdate with the target's position plus Distance 12 behind it along
		// its facing and Height 5 up, turned by the input angle.
		around.around = busses[0].transform;
		SwitchBus sw = Assets.Make("SwitchBus", null).AddComponent<SwitchBus>();
		sw.Busses = busses;
		sw.Around = around;

		// The cameras and mirrors below are made under Bus1's collider transform, never under Bus2
		// or Bus3.
		Transform body = busses[0].BusCollider.transform;
		CarCameras cams = Assets.Make("CarCameras", body).AddComponent<CarCameras>();
		cams.showFixedCams = true;
		cams.FixedCameras = new[] {
			Assets.Make("FixedCam1", null, -15, 8, -15).AddComponent<Camera>(),
			Assets.Make("FixedCam2", null, 30, 8, 15).AddComponent<Camera>()
		};
		cams.MirrorLeft = Assets.Make("MirrorLeft", body, -1.4f, 1.5f, 4.5f).AddComponent<Camera>();
		cams.MirrorRight = Assets.Make("MirrorRight", body, 1.4f, 1.5f, 4.5f).AddComponent<Camera>();
		cams.MirrorRear = Assets.Make("MirrorRear", body, 0, 2, -5).AddComponent<Camera>();
		// Only the rear mirror also gets a FlipCamera.
		cams.MirrorRear.gameObject.AddComponent<FlipCamera>();
		GameObject driver = Assets.Make("DriverFront", body, -0.8f, 1.6f, 4);
		driver.AddComponent<Camera>();
		driver.AddComponent<CamFreeView>();
		cams.DriverFront = driver.transform;

		// The template box gets -50 as its second coordinate, far below the ground made at -0.5,
		// and is then handed to the pyramid with size 3.
		GameObject box = Assets.Make("Box", null, 0, -50, 0);
		box.AddComponent<MeshRenderer>();
		Assets.Box(box, 1, 1, 1);
		CreatePyramid pyramid = Assets.Make("Pyramid", null, -10, 0.5f, 10).AddComponent<CreatePyramid>();
		pyramid.prefab = box;
		pyramid.size = 3;

		Assets.Make("InputManager", null).AddComponent<InputManager>();
	}

	/// <summary>
	/// Each bus gets the same torque curve. It rises from 600 at key 0 to its peak of 900 at 2000
	/// and falls to 500 at 4000.
	/// </summary>
	static Bus MakeBus(string name, float x, bool player)
	{
		Bus bus = Assets.Bus(name, null, x, 1);
		bus.IsPlayer = player;
		bus.TorqueCurve = new AnimationCurve(new Keyframe(0, 600), new Keyframe(2000, 900), new Keyframe(4000, 500));
		return bus;
	}
}

public static class EditorScene
{
	/// <summary>
	/// The font and atlas are added first because the loop below can only find the Frame texture
	/// once Assets.Frames has created it. After that come fog, a walled plane, a stepping block, a
	/// dollar and a GUI layer.
	/// </summary>
	public static void Build()
	{
		Assets.AddFontAndAtlas();
		Assets.Frames("Star", "Frame");
		// Every texture named Frame gets margins of 0.1 left and right and 0.25 top and bottom. If
		// none is found, the loop changes nothing.
		foreach (JALRAVEX_Texture t in Assets.Atlas.Textures)
			if (t.name == "Frame")
			{
				t.MarginLeft = t.MarginRight = 0.1f;
				t.MarginTop = t.MarginBottom = 0.25f;
			}
		Assets.Make("Main Camera", null, 0, 5, -10).AddComponent<Camera>();
		Fog fog = Assets.Make("Fog", null).AddComponent<Fog>();
		fog.FogStart = 30;
		fog.FogEnd = 90;
		fog.FogDensity = 0.2f;
		fog.FogColor = new Color(0.6f, 0.7f, 0.8f);

		Plane plane = Assets.Make("Plane", null).AddComponent<Plane>();
		plane.PlaneMaterial = new Material(Shader.Find("Diffuse")) { name = "Floor" };
		Material wall = new Material(Shader.Find("Diffuse")) { name = "Wall" };
		// Wall0 and Wall1 share one Material object, as do Wall2 and Wall3 (Fence) and all four
		// corners (Post), so changing one changes its partners.
		plane.Wall0Material = plane.Wall1Material = wall;
		plane.Wall2Material = plane.Wall3Material = new Material(Shader.Find("Diffuse")) { name = "Fence" };
		plane.Corner00Material = plane.Corner01Material = plane.Corner10Material = plane.Corner11Material = new Material(Shader.Find("Diffuse")) { name = "Post" };
		plane.Width = 2;
		plane.Depth = 2;
		plane.UVScale = 0.5f;

		MoveInSteps steps = Assets.Make("Block", null, 2.7f, 1.3f, -3.6f).AddComponent<MoveInSteps>();
		steps.yStep = 0.5f;
		steps.zStep = 2;

		Assets.Box(Assets.Make("Ground", null, 20, 0, 0), 10, 1, 10);
		Assets.Make("Dollar", null, 20, 3, 0).AddComponent<Dollar>();

		Transform gui = Assets.Make("GUI Camera", null, 100, 0, -10).transform;
		Camera guiCam = gui.gameObject.AddComponent<Camera>();
		guiCam.orthographic = true;
		// In Unity, orthographicSize is half the visible height, so this camera sees 10 units from
		// top to bottom.
		guiCam.orthographicSize = 5;
		BitmapText title = Assets.Text("Title", gui, "Hello World", -2, 2);
		title.CharHeight = 0.5f;
		Assets.Text("FPS", gui, "0FPS", -8, 4).gameObject.AddComponent<FPS>();
		FixToTextSide side = Assets.Sprite("Badge", title.transform, "Star", 0, 0).gameObject.AddComponent<FixToTextSide>();
		side.Text = title;
		side.Margin = 0.2f;
		side.HorizontalOrientation = 1;

		// Frame is the only texture given margins above, and this sprite stretches it to 4 by 2.
		JALRAVEX_Sprite sprite = Assets.Sprite("Sprite", gui, "Frame", 0, -2);
		sprite.Width = 4;
		sprite.Height = 2;
		Assets.Sprite("Pin", gui, "Star", 0, -4).gameObject.AddComponent<FixToSide>().MarginLeft = 1;
	}
}
