// The level scenes Level01..Level30: one layout (GUI camera with pause menu, HUD, end screen, medal and trophy popups; buses, goal, pick-ups, traffic, quality settings).
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class LevelScene
{
	/// <summary>
	/// Builds one level scene, the same layout for each levelNum; only the goal's reverse flag and
	/// MainGame.LevelNum depend on it.
	/// </summary>
	public static void Build(int levelNum)
	{
		// Must come first: the sprites and texts below read Assets.Atlas and Assets.Font.
		Assets.AddFontAndAtlas();
		CarSwitcher switcher = Assets.Make("CarSwitcher", null).AddComponent<CarSwitcher>();
		// All three buses are built at the switcher's origin and differ in size (1, 1.25, 1.5) and
		// colour set.
		switcher.Busses = new[] {
			MakeBus("Bus0", switcher.transform, 1, "Yellow", "Red"),
			MakeBus("Bus1", switcher.transform, 1.25f, "Blue", "Green"),
			MakeBus("Bus2", switcher.transform, 1.5f, "White", "Black", "Orange")
		};

		// The name "Main Camera" is also the fallback that the interpreter's ScreenPoint searches
		// for.
		Camera main = Assets.Make("Main Camera", null, 0, 5, -12).AddComponent<Camera>();
		main.gameObject.AddComponent<CameraRotateAround>();
		Fog fog = main.gameObject.AddComponent<Fog>();
		fog.FogStart = 60;
		fog.FogEnd = 180;
		Assets.Make("Light", null, 0, 30, 0).AddComponent<Light>();
		// The ground quad sits at y −0.5 with a box 1 unit thick, so the top of its collider is at
		// y 0.
		MeshRenderer ground = Assets.Quad("Ground", null, 0, -0.5f, 0);
		Assets.Box(ground.gameObject, 400, 1, 400);
		Material terrain = Assets.Material("Terrain");
		// Slot 0 holds asphalt and slot 1 holds terrain. The quality settings below list terrain
		// in Materials and give RenderersIndex the value 1, matching this slot.
		ground.sharedMaterials = new[] { Assets.Material("Asphalt"), terrain };

		Transform goal = Assets.Make("Goal", null, 0, 0, 40).transform;
		GameObject box = Assets.Make("GoalBox", goal, 0, 1);
		// The 90° turn about y lines the box's 16-unit width up with world z and its 5-unit depth
		// with x.
		box.transform.localRotation = Quaternion.Euler(0, 90, 0);
		Assets.Box(box, 16, 4, 5);
		// Even levels need reverse parking: level 2 is set true and level 1 false.
		box.AddComponent<GoalZone>().IsReverse = levelNum % 2 == 0;
		// The hint sphere sits 12 units in front of the goal (world z 28). goal.Find then reaches
		// the child just made, so ShowReverse lands on the same object.
		Assets.Make("ReverseHint", goal, 0, 1, -12).AddComponent<SphereCollider>().radius = 8;
		goal.Find("ReverseHint").gameObject.AddComponent<ShowReverse>();

		GameObject dollar = Assets.Quad("Dollar", null, 0, 1, 20).gameObject;
		dollar.AddComponent<SphereCollider>();
		dollar.AddComponent<Dollar>();
		GameObject trophy = Assets.Quad("Trophy", null, 6, 1, 25).gameObject;
		trophy.AddComponent<SphereCollider>();
		trophy.AddComponent<Trophy>().alreadyMaterial = Assets.Material("TrophyTaken");

		GameObject car = Assets.Quad("TrafficCar", null, -30, 0.75f, 70).gameObject;
		car.transform.rotation = Quaternion.Euler(0, 90, 0);
		Rigidbody carBody = car.AddComponent<Rigidbody>();
		// The traffic car is kinematic without gravity, so only AutoDriving moves it, at speed 10
		// over distance 60.
		carBody.isKinematic = true;
		carBody.useGravity = false;
		Assets.Box(car, 2, 1.5f, 4);
		for (int i = 0; i < 4; i++)
			Assets.Quad("Wheel" + i, car.transform, i % 2 * 2 - 1, -0.5f, i / 2 * 3 - 1.5f);
		AutoDriving driving = car.AddComponent<AutoDriving>();
		driving.Speed = 10;
		driving.Distance = 60;

		QualityManager quality = Assets.Make("QualityManager", null).AddComponent<QualityManager>();
		// Nine level names. DisableObjects gets one list per name below, and the lists are indexed
		// in the same order.
		quality.QualityLevels = new List<string> { "Fantastic", "Beautiful", "Good", "Simple+", "Simple", "Fast+", "Fast", "Fastest+", "Fastest" };
		quality.Materials = new List<Material> { terrain };
		// SubMaterials and SubMaterialsNums pair with Materials by position: the single terrain
		// entry gets a medium and a low material and the numbers 1 and 3.
		quality.SubMaterials = new List<QualityManager.MaterialList> { new QualityManager.MaterialList { list = { Assets.Material("TerrainMedium"), Assets.Material("TerrainLow") } } };
		quality.SubMaterialsNums = new List<QualityManager.IntList> { new QualityManager.IntList { list = { 1, 3 } } };
		quality.Renderers = new List<QualityManager.RendererList> { new QualityManager.RendererList { list = { ground } } };
		quality.RenderersIndex = new List<QualityManager.IntList> { new QualityManager.IntList { list = { 1 } } };
		quality.DisableObjects = new List<QualityManager.GameObjectList>();
		for (int i = 0; i < 9; i++)
			quality.DisableObjects.Add(new QualityManager.GameObjectList());
		// Only list 1 (trees) and list 2 (grass) contain objects; the other seven lists stay
		// empty.
		quality.DisableObjects[1].list.Add(Assets.Quad("Trees", null, 20, 0, 30).gameObject);
		quality.DisableObjects[2].list.Add(Assets.Quad("Grass", null, -20, 0, 30).gameObject);
		RandomBus parked = Assets.Quad("ParkedBus", null, 12, 1.5f, 40).gameObject.AddComponent<RandomBus>();
		// The parked bus uses its own renderer; materials and lowMaterials pair up by index.
		parked.renderers = new Renderer[] { parked.renderer };
		parked.materials = new[] { Assets.Material("ParkedRed"), Assets.Material("ParkedBlue") };
		parked.lowMaterials = new[] { Assets.Material("ParkedRedLow"), Assets.Material("ParkedBlueLow") };
		quality.Busses = new List<RandomBus> { parked };

		// The GUI camera stands at x 1000, away from the level at the origin. orthographicSize 15
		// shows y −15 to 15 around it, so children placed at y 20 or 40 start out of view.
		Camera gui = Assets.Make("GUI", null, 1000).AddComponent<Camera>();
		gui.orthographic = true;
		gui.orthographicSize = 15;
		Transform g = gui.transform;
		gui.gameObject.AddComponent<AudioSource>().loop = true;
		IngameMenu menu = gui.gameObject.AddComponent<IngameMenu>();
		menu.SwoshInSound = Assets.Clip("SwoshIn");
		menu.SwoshOutSound = Assets.Clip("SwoshOut");
		menu.ClickSound = Assets.Clip("Click");
		menu.Beep1 = Assets.Clip("Beep1");
		menu.Beep2 = Assets.Clip("Beep2");
		menu.CollectSound = Assets.Clip("Collect");

		Transform m = Assets.Make("Menu", g, 0, 0, 30).transform;
		m.gameObject.AddComponent<FixToSide>().MarginRight = -14;
		string[] buttons = { "Play", "Settings", "Restart", "Home", "Sound", "Controller", "Exit" };
		for (int i = 0; i < 7; i++)
		{
			// Maps each button to a row: indices 0–3 keep their own row, Sound and Controller
			// reuse rows 0 and 1, and Exit shares row 3 with Home but starts hidden. A row's y is
			// 6 − 4·pos: 6, 2, −2, −6.
			int pos = i < 4 ? i : i == 6 ? 3 : i - 4;
			Button b = Assets.Quad(buttons[i] + "Button", m, 0, 6 - 4 * pos).gameObject.AddComponent<Button>();
			b.Position = pos;
			b.Visible = i != 6;
			Assets.Box(b.gameObject, 8, 3);
			Assets.Quad("Selected", b.transform, 0, 0, -0.1f);
		}
		// One side sprite and one background for each of the four rows, at the same y values as
		// the buttons.
		for (int i = 0; i < 4; i++)
		{
			Assets.Sprite("Side" + i, m, "MainMenuBorder0.png", -2, 6 - 4 * i).gameObject.AddComponent<ButtonSide>();
			Assets.Quad("Background" + i, m, -10, 6 - 4 * i, 1);
		}
		Transform input = Assets.Make("InputSettings", m, -24).transform;
		// The check boxes sit at y 5, 1, −3 and −7, each with its label two units to the right.
		for (int i = 1; i <= 4; i++)
		{
			GameObject check = Assets.Quad("CheckBox" + i, input, -6, 9 - 4 * i).gameObject;
			check.AddComponent<SimpleButton>();
			Assets.Box(check, 2, 2);
			Assets.Quad("Check", check.transform, 0, 0, -0.1f);
			Assets.Quad("Controls" + i, input, 2, 9 - 4 * i);
		}
		menu.TiltInput = Assets.Make("TiltInput", input, 0, -11).transform;
		menu.TiltInputSlider = MakeSlider("TiltSlider", menu.TiltInput, 0, 5, 45);
		menu.LeftTilt = Assets.Quad("LeftTilt", menu.TiltInput, -3, 0).transform;
		menu.RightTilt = Assets.Quad("RightTilt", menu.TiltInput, 14, 0).transform;
		// The sound panel shares the input panel's x of −24; both sliders run from 0 to 1.
		Transform sound = Assets.Make("SoundSettings", m, -24).transform;
		MakeSlider("SoundSlider", sound, 4, 0, 1);
		MakeSlider("MusicSlider", sound, -4, 0, 1);

		Assets.Text("CollectedDollars", g, "").renderer.enabled = false;
		Assets.Quad("FadeBackground", g, 0, 0, 40);
		Assets.Text("ReverseParking", g, "", 0, 8).transform.localPosition += new Vector3(0, 0, 30);
		GameObject pause = Assets.Quad("PauseButton", g, 24, 12, 30).gameObject;
		pause.AddComponent<SimpleButton>();
		Assets.Box(pause, 3, 3);
		// Calls IngameMenu's non-public Search at this point. The menu, its buttons,
		// CollectedDollars, FadeBackground, ReverseParking and PauseButton already exist; the HUD,
		// end screen, medal and loader do not. Moving the call changes which objects exist when it
		// runs.
		typeof(IngameMenu).GetMethod("Search", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null);

		Transform hud = Assets.Make("HUD", g, 0, 0, 30).transform;
		menu.Tutorials = Assets.Make("Tutorials", hud).transform;
		menu.ThrottleTutorial = Assets.Quad("ThrottleTutorial", menu.Tutorials, 15, -8).transform;
		menu.BrakesTutorial = Assets.Quad("BrakesTutorial", menu.Tutorials, -15, -8).transform;
		menu.RotateSteerTutorial = Assets.Quad("RotateSteerTutorial", menu.Tutorials, 0, 0).transform;
		menu.StickSteerTutorial = Assets.Quad("StickSteerTutorial", menu.Tutorials, -18, -8).transform;
		// Tutorials and the countdown start inactive.
		menu.Tutorials.gameObject.SetActive(false);
		menu.CountdownText = Assets.Text("Countdown", hud, "");
		menu.CountdownText.gameObject.SetActive(false);
		menu.HealthStar = Assets.Quad("HealthStar", hud, -20, 12);
		menu.TimeStar = Assets.Quad("TimeStar", hud, 4, 12);
		// The on-screen stick is a 6×6 blank sprite with a matching box, and Thumb is its child.
		JALRAVEX_Sprite stick = Assets.Sprite("Controller", hud, "Blank.png", -20, -9);
		stick.Width = stick.Height = 6;
		Assets.Box(stick.gameObject, 6, 6);
		stick.gameObject.AddComponent<Controller>();
		Assets.Sprite("Thumb", stick.transform, "Blank.png");
		menu.Controller = stick.gameObject;

		MainGame game = Assets.Make("MainGame", null).AddComponent<MainGame>();
		game.LevelNum = levelNum;
		game.HealthText = Assets.Text("Health", hud, "", -24, 12);
		game.TimeText = Assets.Text("Time", hud, "", 0, 12);
		game.SpeedText = Assets.Text("Speed", hud, "", -24, -13);
		game.SpeedUnitText = Assets.Text("SpeedUnit", hud, "", -21, -13);

		// The end screen sits at y 40, above the GUI camera's view of ±15. Its stars, result icons
		// and buttons start with their renderers off.
		Transform end = Assets.Make("EndScreen", g, 0, 40, 25).transform;
		EndScreen endScreen = end.gameObject.AddComponent<EndScreen>();
		endScreen.ClickSound = menu.ClickSound;
		endScreen.StarSound = Assets.Clip("Star");
		endScreen.SwoshSound = menu.SwoshOutSound;
		endScreen.SwoshInSound = menu.SwoshInSound;
		endScreen.CounterSound = Assets.Clip("Counter");
		Assets.Text("Dollar", end, "", 4, -4);
		Assets.Text("Time", end, "", 4, 0);
		for (int i = 0; i < 3; i++)
			Assets.Quad("Star", Assets.Make("Star" + i, end, 6 * i - 6, 6).transform, 0, 0).renderer.enabled = false;
		string[] parts = { "Good", "Bad", "TimeIcon", "DollarIcon" };
		// The first two parts, Good and Bad, share (0, 10). TimeIcon goes to (−4, −4) and
		// DollarIcon to (−4, −8).
		for (int i = 0; i < 4; i++)
			Assets.Quad(parts[i], end, i < 2 ? 0 : -4, i < 2 ? 10 : 4 - 4 * i).enabled = false;
		foreach (string n in new[] { "MenuButton", "RestartButton", "NextButton" })
		{
			// Menu, Restart and Next sit at x −8, 0 and 8. Their renderers start off but their
			// boxes stay enabled.
			GameObject b = Assets.Quad(n, end, n == "MenuButton" ? -8 : n == "NextButton" ? 8 : 0, -22.18f).gameObject;
			b.AddComponent<SimpleButton>();
			Assets.Box(b, 6, 3);
			b.renderer.enabled = false;
		}
		// NextButtonLocked lies 0.1 in front of NextButton and carries a hidden StarsNeeded text.
		Assets.Text("StarsNeeded", Assets.Quad("NextButtonLocked", end.Find("NextButton"), 0, 0, -0.1f).transform, "").renderer.enabled = false;

		// The medal popup reuses the menu's swoosh clips. Its background quad is hidden and its
		// 60×40 box disabled. Every medal sprite starts on the bronze border frame.
		Medal medal = Assets.Make("Medal", g, 0, 20, 20).AddComponent<Medal>();
		Transform md = medal.transform;
		medal.SwoshIn = menu.SwoshInSound;
		medal.SwoshOut = menu.SwoshOutSound;
		medal.Bling = Assets.Clip("Bling");
		medal.Success = Assets.Clip("Success");
		medal.Background = Assets.Quad("MedalBackground", g, 0, 0, 22).transform;
		medal.Background.renderer.enabled = false;
		Assets.Box(medal.Background.gameObject, 60, 40).enabled = false;
		foreach (string n in new[] { "Border", "Flag0", "Flag1", "Inner", "Icon" })
			Assets.Sprite(n, md, "BronzeMedalBorder.png");
		Assets.Quad("Ray", Assets.Make("Rays", Assets.Make("Sun", md, 0, 0, 1).transform).transform, 0, 0);
		Assets.Make("GlowParticle", md).AddComponent<ParticleSystem>();
		Assets.Quad("Glow", md, 0, 0, -0.5f).enabled = false;
		foreach (string n in new[] { "Title", "Description", "Money" })
			Assets.Text(n, md, "", 0, n == "Title" ? 6 : n == "Money" ? -6 : -8).renderer.enabled = false;
		Assets.Quad("DollarSign", md.Find("Money"), 3, 0).enabled = false;

		// Sits at y −23.8, below the ±15 view. SunMaterial is the Rays quad's own material.
		TrophyDisplay trophyDisplay = Assets.Make("TrophyDisplay", g, 0, -23.8f, 29.6f).AddComponent<TrophyDisplay>();
		trophyDisplay.Sun = Assets.Make("Sun", trophyDisplay.transform).transform;
		trophyDisplay.SunMaterial = Assets.Quad("Rays", trophyDisplay.Sun, 0, 0, 0.5f).sharedMaterial;
		trophyDisplay.Number = Assets.Text("Number", trophyDisplay.transform, "");
		// The loader hangs under the GUI camera.
		Assets.Loader(g);

		Assets.Make("AchievementTracker", null).AddComponent<AchievementTracker>();
		Assets.Make("InputManager", null).AddComponent<InputManager>();
	}

	/// <summary>
	/// Gives CarColor one material per colour name. EngineSounds pairs by index with
	/// EngineSoundsRPM: the low clip with 800 and the high clip with 2000.
	/// </summary>
	static GameObject MakeBus(string name, Transform parent, float size, params string[] colors)
	{
		Bus bus = Assets.Bus(name, parent, 0, size);
		bus.gameObject.AddComponent<CarColor>().colors = System.Array.ConvertAll(colors, c => Assets.Material("Bus" + c));
		bus.EngineSounds = new[] { Assets.Clip("EngineLow"), Assets.Clip("EngineHigh") };
		bus.EngineSoundsRPM = new float[] { 800, 2000 };
		return bus.gameObject;
	}

	/// <summary>
	/// The thumb sits 0.1 in front of the bar, with its own 2×2 box.
	/// </summary>
	static Slider MakeSlider(string name, Transform parent, float y, float min, float max)
	{
		Slider slider = Assets.Quad(name, parent, 0, y).gameObject.AddComponent<Slider>();
		slider.MinValue = min;
		slider.MaxValue = max;
		GameObject thumb = Assets.Quad("Thumb", slider.transform, 0, 0, -0.1f).gameObject;
		thumb.AddComponent<SliderThumb>();
		Assets.Box(thumb, 2, 2);
		return slider;
	}
}
