// The MainMenu scene: the menu camera with MainMenu and everything it reaches, the garage buses, loader, managers and the medal popup.
using System.Collections.Generic;
using UnityEngine;

public static class MainMenuScene
{
	/// <summary>
	/// Builds the main menu around one orthographic camera of size 20, which shows y −20 to 20. The
	/// level grid at 38.4, the medal wall at 44 and the popup at 40 therefore start out of view.
	/// </summary>
	public static void Build()
	{
		// Must run before any Sprite or Text call below.
		Assets.AddFontAndAtlas();
		GameObject root = Assets.Make("MenuCamera", null);
		Camera cam = root.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = 20;
		Transform t = root.transform;
		MainMenu mm = root.AddComponent<MainMenu>();
		mm.SwoshInSound = Assets.Clip("SwoshIn");
		mm.SwoshOutSound = Assets.Clip("SwoshOut");
		mm.SwoshSound = Assets.Clip("Swosh");
		mm.ClickSound = Assets.Clip("Click");
		mm.BuySound = Assets.Clip("Buy");
		mm.Music = Assets.Make("Music", t).AddComponent<AudioSource>();
		mm.Music.clip = Assets.Clip("MenuMusic");
		mm.Music.loop = true;

		// names and slots pair by index. A slot's y is 12 − 6·slot: 12, 6, 0, −6, −12. Several
		// buttons share a row; Home, for example, shares slot 4 with Exit. Only Paint starts
		// invisible.
		GameObject menu = mm.Menu = Assets.Make("Menu", t, 0, 0, 10);
		Transform m = menu.transform;
		menu.AddComponent<FixToSide>().MarginRight = -6;
		string[] names = { "Play", "Garage", "Trophies", "Settings", "Exit", "Home", "Sound", "Controller", "Paint", "Buy", "Select", "Selected" };
		int[] slots = { 0, 1, 2, 3, 4, 4, 0, 1, 0, 1, 1, 1 };
		for (int i = 0; i < names.Length; i++)
		{
			GameObject b = Button(names[i] + "Button", m, 0, 12 - 6 * slots[i], 8, 5).gameObject;
			Button bt = b.AddComponent<Button>();
			bt.Position = slots[i];
			bt.Visible = names[i] != "Paint";
		}
		mm.Sides = new ButtonSide[5];
		mm.Backgrounds = new Transform[5];
		// One side sprite and one background for each of the five rows, at the same y values.
		for (int i = 0; i < 5; i++)
		{
			mm.Sides[i] = Assets.Sprite("Side" + i, m, "MainMenuBorder0.png", -14.5f, 12 - 6 * i).gameObject.AddComponent<ButtonSide>();
			mm.Backgrounds[i] = Assets.Sprite("Background" + i, m, "MainMenuBackground.png", -8, 12 - 6 * i).transform;
		}
		mm.Price = Assets.Text("Price", m, "", -17, 6).transform;
		mm.Colors = Assets.Make("Colors", m, -16, -12).transform;

		Transform input = mm.InputSettings = Assets.Make("InputSettings", m, -5, 0).transform;
		Transform[] boxes = new Transform[4], concepts = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			// The names do not end in "Button", so each check box gets a SimpleButton. The boxes
			// go to y 14, 9, 4 and −1, while all four control pictures overlap at (6, −4).
			boxes[i] = Button("CheckBox" + (i + 1), input, 0, 14 - 5 * i, 3, 3).transform;
			Assets.Sprite("Mark", boxes[i], "CheckMark.png").renderer.enabled = false;
			concepts[i] = Assets.Sprite("Controls" + (i + 1), input, "Controls" + (i + 1) + ".png", 6, -4).transform;
		}
		mm.InputCheckbox1 = boxes[0];
		mm.InputCheckbox2 = boxes[1];
		mm.InputCheckbox3 = boxes[2];
		mm.InputCheckbox4 = boxes[3];
		mm.InputConcept1 = concepts[0];
		mm.InputConcept2 = concepts[1];
		mm.InputConcept3 = concepts[2];
		mm.InputConcept4 = concepts[3];
		mm.TiltInput = Assets.Make("TiltInput", input, 0, -12).transform;
		// The tilt slider runs from 10 to 40 over a bar of width 8; both sound sliders run from 0
		// to 1 over 11.68.
		mm.TiltInputSlider = Slider("TiltSlider", mm.TiltInput, 2, 0, 10, 40, 8);
		mm.LeftTilt = Assets.Sprite("LeftTilt", mm.TiltInput, "TiltIcon.png", 0, 0).transform;
		mm.RightTilt = Assets.Sprite("RightTilt", mm.TiltInput, "TiltIcon.png", 12, 0).transform;
		mm.SoundSettings = Assets.Make("SoundSettings", m, -4.5f, 0).transform;
		mm.SoundSlider = Slider("SoundSlider", mm.SoundSettings, 0, 6, 0, 1, 11.68f);
		mm.MusicSlider = Slider("MusicSlider", mm.SoundSettings, 0, -2, 0, 1, 11.68f);

		Transform levels = mm.Levels = Assets.Make("Levels", t, 0, 38.4f, 10).transform;
		// Left and Right become SimpleButtons. The two panels sit 50 apart on x.
		mm.LevelPrevious = Button("Left", levels, -22, 0, 4, 4).transform;
		mm.LevelNext = Button("Right", levels, 22, 0, 4, 4).transform;
		mm.StarsText = Assets.Text("Stars", levels, "0", -12.75f, 12);
		mm.LevelPanel = Panel("LevelPanel", levels, 0);
		mm.OtherLevelPanel = Panel("OtherLevelPanel", levels, 50);

		Assets.Sprite("Logo", t, "MainMenuLogo.png", -8, 8);
		mm.Background = Assets.Sprite("Background", t, "Blank.png").renderer;
		mm.Background.enabled = false;
		mm.MoneyText = Assets.Text("Money", t, "0", 0, 17);
		mm.MoneySlider = mm.MoneyText.gameObject.AddComponent<FixToSide>();
		mm.MoneySlider.MarginLeft = -14;

		mm.CarStatsSlider = Assets.Make("CarStats", t, 0, -8, 10).AddComponent<FixToSide>();
		mm.CarStatsSlider.MarginLeft = -14;
		Transform stats = mm.CarStatsSlider.transform;
		mm.WeightText = Assets.Text("Text", Assets.Make("Weight", stats, 0, 6).transform, "");
		mm.SpeedStars = Stars("Speed", stats, 3);
		mm.SteeringStars = Stars("Steering", stats, 0);
		mm.BrakesStars = Stars("Brakes", stats, -3);
		mm.garageLeft = Button("GarageLeft", t, -22, -4, 4, 4).transform;
		mm.garageRight = Button("GarageRight", t, 22, -4, 4, 4).transform;
		// Moves both garage arrows 10 further back on z and disables their collider and renderer.
		foreach (Transform a in new[] { mm.garageLeft, mm.garageRight })
		{
			a.localPosition += new Vector3(0, 0, 10);
			a.collider.enabled = a.renderer.enabled = false;
		}

		Transform medals = mm.Medals = Assets.Make("Medals", t, -13, 44, 10).transform;
		mm.AchievementTitle = Assets.Text("AchievementTitle", medals, "", 13, -20);
		mm.AchievementText = Assets.Text("AchievementText", medals, "", 13, -23);
		mm.AchievementMoneyText = Assets.Text("AchievementMoney", medals, "", 13, -26);
		Assets.Sprite("Coin", mm.AchievementMoneyText.transform, "Coin.png", -3, 0).renderer.enabled = false;
		medals.gameObject.SetActive(false);
		// The medal prefab and the colour prefab sit at the root and start inactive. Button gives
		// "Medal" neither a Selected child nor a SimpleButton.
		GameObject medal = mm.MedalPrefab = Button("Medal", null, 0, 0, 6, 7).gameObject;
		MedalParts(medal.transform);
		medal.SetActive(false);
		GameObject color = mm.ColorPrefab = Button("Color", null, 0, 0, 3, 3).gameObject;
		Assets.Sprite("ColorBackground", color.transform, "ColorRed.png");
		Assets.Sprite("Selected", color.transform, "ColorSelected.png");
		color.SetActive(false);

		// Because Interpreter.Matches cuts names at '#', script commands cannot name this object;
		// its BusN children can still be found by their own names.
		mm.CarsObject = Assets.Make("#Cars", null, -0.75f, -4, 35);
		// In each call the number of prices equals the number of colours: two, two and three.
		Bus(mm.CarsObject.transform, 0, 12, 2, 3, 2, new[] { 0, 2000 }, "Yellow", "Red");
		Bus(mm.CarsObject.transform, 1, 15, 3, 3, 4, new[] { 15000, 18000 }, "Blue", "Green");
		Bus(mm.CarsObject.transform, 2, 18, 5, 2, 3, new[] { 30000, 32000, 35000 }, "White", "Black", "Orange");

		// This QualityManager lists three levels and empty material, bus and object lists.
		Assets.Loader();
		Assets.Make("AchievementTracker", null).AddComponent<AchievementTracker>();
		QualityManager q = Assets.Make("QualityManager", null).AddComponent<QualityManager>();
		q.Materials = new List<Material>();
		q.Busses = new List<RandomBus>();
		q.DisableObjects = new List<QualityManager.GameObjectList>();
		q.QualityLevels = new List<string> { "Good", "Simple", "Fastest" };
		Assets.Make("InputManager", null).AddComponent<InputManager>();
		Popup(t);
	}

	/// <summary>
	/// Uses name + ".png" as the frame and adds a w×h box. Names ending in "Button" get a Selected
	/// overlay, and any other name except "Medal" gets a SimpleButton. Example: "PlayButton" gets
	/// the overlay and "GarageLeft" the SimpleButton.
	/// </summary>
	static JALRAVEX_Sprite Button(string name, Transform parent, float x, float y, float w, float h)
	{
		JALRAVEX_Sprite s = Assets.Sprite(name, parent, name + ".png", x, y);
		Assets.Box(s.gameObject, w, h);
		if (name.EndsWith("Button")) Assets.Sprite("Selected", s.transform, "MainMenuSelected.png");
		else if (name != "Medal") s.gameObject.AddComponent<SimpleButton>();
		return s;
	}

	static Slider Slider(string name, Transform parent, float x, float y, float min, float max, float width)
	{
		Slider s = Assets.Sprite(name, parent, "SliderBar.png", x, y).gameObject.AddComponent<Slider>();
		s.MinValue = min;
		s.MaxValue = max;
		// MaxX takes the bar width passed in.
		s.MaxX = width;
		JALRAVEX_Sprite thumb = Assets.Sprite("Thumb", s.transform, "SliderThumb.png");
		Assets.Box(thumb.gameObject, 2, 2);
		thumb.gameObject.AddComponent<SliderThumb>();
		return s;
	}

	/// <summary>
	/// Makes five stars spaced 2 apart from x 6 to 14, each an "Icon" sprite inside its own StarN
	/// holder. The returned renderers are in that order.
	/// </summary>
	static Renderer[] Stars(string name, Transform parent, float y)
	{
		Transform row = Assets.Make(name, parent, 0, y).transform;
		Renderer[] stars = new Renderer[5];
		for (int i = 0; i < 5; i++) stars[i] = Assets.Sprite("Icon", Assets.Make("Star" + i, row, 6 + 2 * i).transform, "Star.png").renderer;
		return stars;
	}

	static Transform Panel(string name, Transform levels, float x)
	{
		Transform p = Assets.Make(name, levels, x).transform;
		for (int i = 0; i < 6; i++)
		{
			// Six tiles in two rows of three. x is (i % 3 − 1)·10.25, so −10.25, 0 or 10.25, and
			// the first three tiles sit at y 5, the rest at −5.
			Transform tile = Button("Level" + i, p, (i % 3 - 1) * 10.25f, i < 3 ? 5 : -5, 8, 8).transform;
			foreach (string n in new[] { "Background", "Foreground", "Locked" }) Assets.Sprite(n, tile, "Level" + n + ".png");
			Assets.Text("LockedText", tile, "", 1, 0);
			Assets.Text("LevelNum", tile, "", -3, 3);
			Assets.Text("Time", tile, "", 0, -3);
			Assets.Sprite("Icon", Assets.Make("Trophy", tile, 3, 3).transform, "Trophy.png");
			for (int j = 0; j < 3; j++) Assets.Sprite("Icon", Assets.Make("Star" + j, tile, -2 + 2 * j, -1.5f).transform, "Star.png");
		}
		// LevelPanel is added only after all tiles and their children exist.
		p.gameObject.AddComponent<LevelPanel>();
		return p;
	}

	static void Bus(Transform cars, int id, int weight, int speed, int steering, int brakes, int[] prices, params string[] colors)
	{
		CarStats c = Assets.Make("Bus" + id, cars).AddComponent<CarStats>();
		c.ID = id;
		c.Weight = weight;
		c.Speed = speed;
		c.Steering = steering;
		c.Brakes = brakes;
		c.Prices = prices;
		// Each colour becomes a child named "<colour>_Static" with its own Bus<colour> material.
		c.Colors = new GameObject[colors.Length];
		for (int i = 0; i < colors.Length; i++)
		{
			c.Colors[i] = Assets.Make(colors[i] + "_Static", c.transform);
			c.Colors[i].AddComponent<MeshRenderer>().sharedMaterial = Assets.Material("Bus" + colors[i]);
		}
	}

	static void MedalParts(Transform p)
	{
		foreach (string n in new[] { "Glow", "Icon", "Inner", "Border", "Flag0", "Flag1" })
			Assets.Sprite(n, p, n == "Icon" ? "Blank.png" : "BronzeMedal" + n.TrimEnd('0', '1') + ".png");
		p.Find("Glow").renderer.enabled = false;
	}

	static void Popup(Transform cam)
	{
		// The popup sits at y 40, above the camera's ±20 view, and its texts and coin start
		// hidden.
		Transform p = Assets.Make("MedalPopup", cam, 0, 40, 5).transform;
		MedalParts(p);
		GameObject rays = Assets.Make("Rays", Assets.Make("Spin", Assets.Make("Sun", p).transform).transform);
		rays.AddComponent<MeshFilter>();
		rays.AddComponent<MeshRenderer>().sharedMaterial = Assets.Material("Sun");
		Assets.Make("GlowParticle", p).AddComponent<ParticleSystem>();
		Assets.Text("Title", p, "", 0, 6).renderer.enabled = false;
		Assets.Text("Description", p, "", 0, -6).renderer.enabled = false;
		BitmapText money = Assets.Text("Money", p, "", 0, -9);
		money.renderer.enabled = false;
		Assets.Sprite("Coin", money.transform, "Coin.png", -3, 0).renderer.enabled = false;
		Medal medal = p.gameObject.AddComponent<Medal>();
		// CanShow is set true here; LevelScene's medal leaves it unset.
		medal.CanShow = true;
		medal.SwoshIn = Assets.Clip("SwoshIn");
		medal.SwoshOut = Assets.Clip("SwoshOut");
		medal.Bling = Assets.Clip("Bling");
		medal.Success = Assets.Clip("Success");
	}
}
