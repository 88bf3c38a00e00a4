/*
 * Runs a Unity main menu whose screens (level pages, garage, trophies and settings) share one
 * scene and are switched by sliding buttons, panels and a dimmed backdrop. Start wires the click
 * handlers and creates one Interpolator per animation; each interpolator's OnUpdate callback moves
 * a transform, so the open and close methods only call To on them, show or hide buttons by name,
 * and call UpdateSides to fold empty side bars. Update handles all pointer input: a click fires
 * only when press and release hit the same collider, and a horizontal drag swaps garage buses or
 * turns level pages. The open screen is tracked by the LevelsOpened, AchievementsOpened,
 * GarageOpened and SettingsOpened flags, and Home closes the first one set in that order. Player
 * choices are read from PlayerData and most are saved as soon as they change.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Medal keys in grid order. Each entry builds the PlayerData medal key, the language keys
    /// "Achievement.&lt;key&gt;...", and icon frame names such as "&lt;key&gt;_Gold.png". Its index
    /// is both the medal button's Data and its slot in MedalObjects.
    /// </summary>
    protected string[] Achievements = new string[]{"Achievements","BussesBought","Damage","DamageFree","Fast","Jumps","MilesDriven","MoneyEarned","MoneySaved","MoneySpent","Speed","Star","Time","TimesParked","Trophies"};
    public AudioClip SwoshInSound;
    public AudioClip SwoshOutSound;
    public AudioClip SwoshSound;
    public AudioClip ClickSound;
    public AudioClip BuySound;
    public AudioSource Music;
    public GameObject ColorPrefab;
    public GameObject MedalPrefab;
    public GameObject Menu;
    public FixToSide MenuSlider;
    public FixToSide MoneySlider;
    public FixToSide StarsSlider;
    protected delegate void FinishClose();
    /// <summary>
    /// Keyed by GameObject name with "Button" removed, so "PlayButton" is found as "Play".
    /// HideButton and ShowButton throw KeyNotFoundException for a name that is not present.
    /// </summary>
    protected Dictionary<string, Button> Buttons;
    protected bool SettingsOpened;
    protected bool GarageOpened;
    protected Interpolator MenuInterpolator;
    protected Interpolator LogoInterpolator;
    protected Interpolator MoneyInterpolator;
    protected Interpolator CarStatsInterpolator;
    protected Interpolator CarMoveInterpolator;
    protected Interpolator AchievementInterpolator;
    protected Interpolator LevelsInterpolator;
    protected Interpolator LevelsMoveInterpolator;
    protected FinishClose OnFinishClose;
    /// <summary>
    /// Five side bars, at positions 0 to 4, matching Button.Position. Start gives each one the
    /// entry of Backgrounds with the same index.
    /// </summary>
    public ButtonSide[] Sides;
    public Transform[] Backgrounds;
    protected float HideAnimationTimer;
    protected delegate void FinishHide();
    protected FinishHide OnFinishHide;
    public Transform InputCheckbox1;
    public Transform InputCheckbox2;
    public Transform InputCheckbox3;
    public Transform InputCheckbox4;
    public Transform InputConcept1;
    public Transform InputConcept2;
    public Transform InputConcept3;
    public Transform InputConcept4;
    public Transform SoundSettings;
    public Transform InputSettings;
    public Transform Logo;
    public Transform Levels;
    protected float LogoStartY;
    protected float StartStars;
    protected float StartMoney;
    public BitmapText MoneyText;
    public BitmapText StarsText;
    /// <summary>
    /// Index 0 to 3 of the active control scheme, mirroring PlayerData. It starts at 0, which is
    /// why Start ticks the first checkbox directly.
    /// </summary>
    protected int InputConcept;
    public Slider SoundSlider;
    public Slider MusicSlider;
    public GameObject CarsObject;
    /// <summary>
    /// Keyed by CarStats.ID. GarageCar/GarageColor is the bus being browsed in the garage, and
    /// SelectedCar/SelectedColor is the one saved as the player's bus.
    /// </summary>
    protected Dictionary<int, CarStats> Cars;
    public Renderer[] SpeedStars;
    public Renderer[] SteeringStars;
    public Renderer[] BrakesStars;
    public BitmapText WeightText;
    public FixToSide CarStatsSlider;
    protected int GarageCar;
    protected int GarageColor;
    protected int SelectedCar;
    protected int SelectedColor;
    protected GameObject ShownCar;
    public Transform garageLeft;
    public Transform garageRight;
    protected Interpolator garageArrowsInterpolator;
    public Transform Price;
    public Transform Colors;
    public Transform Medals;
    public Renderer Background;
    public Transform LevelPanel;
    public Transform OtherLevelPanel;
    public Transform LevelPrevious;
    public Transform LevelNext;
    public BitmapText AchievementMoneyText;
    public BitmapText AchievementTitle;
    public BitmapText AchievementText;
    public Transform TiltInput;
    public Slider TiltInputSlider;
    public Transform LeftTilt;
    public Transform RightTilt;
    protected GameObject[] MedalObjects;
    protected int selectedAchievement;
    /// <summary>
    /// Local x distance a level page slides during a turn. The incoming page starts this far out to
    /// one side.
    /// </summary>
    protected float LevelMoveDistance = 50;
    protected bool LevelsMoveLeft;
    protected int currentLevelStart;
    
    protected bool AchievementsOpened;
    protected bool LevelsOpened;
    /// <summary>
    /// Local x distance a bus slides during a garage swap.
    /// </summary>
    protected float MoveDistance = 20;
    protected bool ColorsShown;
    protected SimpleButton[] CurrentColors;
    protected GameObject NextCarObject;
    protected bool MoveCarLeft;
    protected GameObject[] Busses;
    protected int currentBus;
    protected Transform CurrentMouseDown;
    /// <summary>
    /// Screen point where a garage drag began, shifted by any offset the bus already had.
    /// Vector3.zero means no drag is in progress, and the code resets it to zero to end a drag.
    /// </summary>
    protected Vector3 GarageStartMove = Vector3.zero;
    protected Interpolator GarageFlipBack;
    /// <summary>
    /// Current x offset of the shown bus caused by dragging. CarMove and Flipback both start from
    /// this value.
    /// </summary>
    protected float GarageFlipbackDistance;
    /// <summary>
    /// Converts a drag measured as a fraction of screen width into local units: a drag across the
    /// full width equals 21 units.
    /// </summary>
    protected float GarageMoveFactor = 21f;
    protected Vector3 LevelStartMove = Vector3.zero;
    protected Interpolator LevelFlipBack;
    protected float LevelFlipbackDistance;
    protected float LevelMoveFactor = 21f;
    protected float tapTimer;
    protected int tapCount;
    protected float musicPhase;
    /// <summary>
    /// Set when a level load starts. Update then fades the music out instead of in.
    /// </summary>
    protected bool loadingLevel;


    /// <summary>
    /// Inserts "." every three digits, counting from the right. The loop cuts 3-character groups
    /// off the end while more than three digits remain, and the leftover head is prepended at the
    /// end. Trace for 1234567: count 4 gives ".567", count 1 gives ".234.567", then count -2 leaves
    /// head Substring(0,1) = "1", so the result is "1.234.567". Numbers of up to three digits come
    /// back unchanged.
    /// </summary>
    string AddPoints(int number)
    {
        var txt = number + string.Empty;
        var new_text = "";
        var count = 0;
        for (count = txt.Length - 3; count > 0; count -= 3)
        {
            new_text = "." + txt.Substring(count, 3) + new_text;

        }

        new_text = txt.Substring(0, 3 + count) + new_text;
        return new_text;
    }

    /// <summary>
    /// Finds every scene reference again by fixed child names. If one of these children is renamed
    /// or moved, FindChild returns null and the next access throws. Start calls this only outside
    /// play mode.
    /// </summary>
    private void Search()
    {
        Menu = transform.FindChild("Menu").gameObject;
        Price = Menu.transform.FindChild("Price");
        Background = transform.FindChild("Background").renderer;
        Levels = transform.FindChild("Levels");
        LevelNext = Levels.FindChild("Right");
        LevelPrevious = Levels.FindChild("Left");
        LevelPanel = Levels.FindChild("LevelPanel");
        OtherLevelPanel = Levels.FindChild("OtherLevelPanel");
        garageLeft = transform.FindChild("GarageLeft");
        garageRight = transform.FindChild("GarageRight");
        InputSettings = Menu.transform.FindChild("InputSettings");
        SoundSettings = Menu.transform.FindChild("SoundSettings");
        InputCheckbox1 = InputSettings.FindChild("CheckBox1");
        InputCheckbox2 = InputSettings.FindChild("CheckBox2");
        InputCheckbox3 = InputSettings.FindChild("CheckBox3");
        InputCheckbox4 = InputSettings.FindChild("CheckBox4");
        InputConcept1 = InputSettings.FindChild("Controls1");
        InputConcept2 = InputSettings.FindChild("Controls2");
        InputConcept3 = InputSettings.FindChild("Controls3");
        InputConcept4 = InputSettings.FindChild("Controls4");
        Medals = transform.FindChild("Medals");
        CarStatsSlider = transform.FindChild("CarStats").GetComponent<FixToSide>();
        WeightText = CarStatsSlider.transform.FindChild("Weight").FindChild("Text").GetComponent<BitmapText>();
        var tr = CarStatsSlider.transform.FindChild("Speed");
        SpeedStars = new Renderer[5];
        for (int i = 0; i < 5; i++)
        {
            // Each star's renderer is the first child of "Star0" to "Star4": five per stat, which
            // UpdateCarStats lights in order.
            SpeedStars[i] = tr.FindChild("Star" + i).GetChild(0).renderer;
        }

        tr = CarStatsSlider.transform.FindChild("Steering");
        SteeringStars = new Renderer[5];
        for (int i = 0; i < 5; i++)
        {
            SteeringStars[i] = tr.FindChild("Star" + i).GetChild(0).renderer;
        }

        tr = CarStatsSlider.transform.FindChild("Brakes");
        BrakesStars = new Renderer[5];
        for (int i = 0; i < 5; i++)
        {
            BrakesStars[i] = tr.FindChild("Star" + i).GetChild(0).renderer;
        }

        Colors = Menu.transform.FindChild("Colors");
        MoneySlider = transform.FindChild("Money").GetComponent<FixToSide>();
        MoneyText = transform.FindChild("Money").GetComponent<BitmapText>();
        StarsText = transform.FindChild("Levels").FindChild("Stars").GetComponent<BitmapText>();
        // Array order is Side0 to Side4, so each index matches Button.Position.
        Sides = new ButtonSide[] { Menu.transform.Find("Side0").GetComponent<ButtonSide>(), Menu.transform.Find("Side1").GetComponent<ButtonSide>(), Menu.transform.Find("Side2").GetComponent<ButtonSide>(), Menu.transform.Find("Side3").GetComponent<ButtonSide>(), Menu.transform.Find("Side4").GetComponent<ButtonSide>() };
        Backgrounds = new Transform[] {Menu.transform.Find("Background0"),Menu.transform.Find("Background1"),Menu.transform.Find("Background2"),Menu.transform.Find("Background3"),Menu.transform.Find("Background4")};
        SoundSlider = SoundSettings.FindChild("SoundSlider").GetComponent<Slider>();
        MusicSlider = SoundSettings.FindChild("MusicSlider").GetComponent<Slider>();
        CarsObject = GameObject.Find("#Cars");


    }

    /// <summary>
    /// Click handler for a medal; Data is its Achievements index. It first turns off the glow of
    /// the previously selected medal, then shows the description and reward of the next medal not
    /// yet earned. Stored score 0 (or any other unmatched value) gives Bronze for 1000, 1 gives
    /// Silver for 2500, and 2 gives Gold for 5000. Score 3 means every tier is earned, so the text
    /// and the money icon are cleared.
    /// </summary>
    void SelectAchievement(object data)
    {
        MedalObjects[selectedAchievement].transform.FindChild("Glow").renderer.enabled = false;
        var ind = (int) data;
        var score = PlayerData.GetMedal(Achievements[ind]);
        var nextMedal = "Bronze";
        var points = 1000;
        if (score == 1)
        {
            nextMedal = "Silver";
            points = 2500;
        }
        if (score == 2)
        {
            nextMedal = "Gold";
            points = 5000;
        }
        if (score == 3)
        {
            nextMedal = string.Empty;
        }
        AchievementTitle.Text = LanguageTable.GetText("Achievement." + Achievements[ind]+ ".Title");
        if (nextMedal!=string.Empty)
        {
            AchievementText.Text = LanguageTable.GetText("Achievement." + Achievements[ind] + "." + nextMedal + "Description");
            AchievementMoneyText.Text = AddPoints(points);
            AchievementMoneyText.transform.GetChild(0).renderer.enabled = true;
        }else
        {
            AchievementText.Text = string.Empty;
            AchievementMoneyText.Text = string.Empty;
            AchievementMoneyText.transform.GetChild(0).renderer.enabled = false;
        }
        selectedAchievement = ind;
        MedalObjects[ind].transform.FindChild("Glow").renderer.enabled = true;

    }

    void TiltChanged(float value)
    {
        PlayerData.SetInputTilt(value);
    }


    /// <summary>
    /// Outside play mode this only rebuilds references through Search. In play mode it wires the
    /// handlers and restores saved settings. Buttons must be filled before any HideButton or
    /// ShowButton call, and each slider's saved value is set before its OnValueChanged handler is
    /// attached.
    /// </summary>
    void Start()
    {
        if (!Application.isPlaying)
        {
            Search();
        }
        else
        {

            // Asks Unity for 60 frames per second.
            Application.targetFrameRate = 60;
            LevelPrevious.GetComponent<SimpleButton>().OnClick = PreviousLevels;
            LevelNext.GetComponent<SimpleButton>().OnClick = NextLevels;
            TiltInputSlider.Value = PlayerData.GetInputTilt();
            Logo = transform.FindChild("Logo");
            LogoStartY = Logo.transform.localPosition.y;
            GarageFlipBack = new Interpolator(Transition.QUAD_EASEOUT);
            GarageFlipBack.OnUpdate = Flipback;
            LevelFlipBack = new Interpolator(Transition.QUAD_EASEOUT);
            LevelFlipBack.OnUpdate = FlipbackLevel;
            garageLeft.GetComponent<SimpleButton>().OnClick = PreviousCar;
            garageRight.GetComponent<SimpleButton>().OnClick = NextCar;
            garageArrowsInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            garageArrowsInterpolator.OnUpdate = UpdateGarageArrows;
            MedalObjects = new GameObject[Achievements.Length];
            TiltInputSlider.OnValueChanged = TiltChanged;
            for (int i = 0; i < Achievements.Length; i++)
            {
                // Lays out the medal grid with five per row, 6.5 units apart, and rows 7.5 units
                // lower each. For example, i = 7 gives row 1, column 2, so the medal sits at (13,
                // -7.5, 0). The 15 keys fill three rows.
                var row = Mathf.FloorToInt(i/5f);
                var column = i - row*5;
                var medal = (GameObject) Instantiate(MedalPrefab);
                medal.transform.parent = Medals.transform;
                medal.transform.localPosition = new Vector3(6.5f*column, -7.5f*row, 0);
                medal.SetActive(true);
                var medalbut = medal.AddComponent<SimpleButton>();
                medalbut.Data = i;
                medalbut.OnClickWithData = SelectAchievement;
                MedalObjects[i] = medal;
            }

            CarStatsInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            CarStatsInterpolator.OnUpdate = UpdateCarStats;

            Price.gameObject.SetActive(false);
            MenuSlider = Menu.GetComponent<FixToSide>();
            MoneyText.Text = AddPoints(PlayerData.GetMoney());
            StarsText.Text = AddPoints(PlayerData.GetStars());
            StartMoney = MoneySlider.MarginLeft;
            Button[] buttons = Menu.GetComponentsInChildren<Button>();
            Buttons = new Dictionary<string, Button>();
            foreach (var bt in buttons)
            {
                // Two buttons whose names match after "Button" is removed would make Add throw
                // ArgumentException.
                Buttons.Add(bt.name.Replace("Button", string.Empty), bt);
            }


            // These buttons belong to sub-screens, so they start hidden while the top-level
            // buttons stay shown.
            HideButton("Sound", false);
            HideButton("Controller", false);
            HideButton("Selected", false);
            HideButton("Select", false);
            HideButton("Buy", false);
            HideButton("Home", false);

            Buttons["Play"].OnClick = OpenLevels;
            Buttons["Garage"].OnClick = OpenGarage;
            Buttons["Settings"].OnClick = OpenSettings;
            Buttons["Exit"].OnClick = Exit;
            Buttons["Home"].OnClick = Home;
            Buttons["Sound"].OnClick = OpenSound;
            Buttons["Controller"].OnClick = OpenController;
            Buttons["Paint"].OnClick = ShowColors;
            Buttons["Buy"].OnClick = BuyCar;
            Buttons["Select"].OnClick = SelectCar;
            Buttons["Trophies"].OnClick = OpenMedals;
            CarMoveInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            CarMoveInterpolator.OnUpdate = CarMove;
            CarMoveInterpolator.OnComplete = CarMoveComplete;
            AchievementInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            AchievementInterpolator.OnUpdate = UpdateAchievements;

            LevelsInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            LevelsInterpolator.OnUpdate = UpdateLevels;
            LevelsMoveInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            LevelsMoveInterpolator.OnUpdate = UpdateLevelsPanel;
            LevelsMoveInterpolator.OnComplete = CompleteLevelsPanel;
            LogoInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            LogoInterpolator.OnUpdate = UpdateLogo;

            MoneyInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            MoneyInterpolator.OnUpdate = UpdateMoney;
            MenuInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            MenuInterpolator.OnUpdate = UpdateMenu;
            MenuInterpolator.OnComplete = CompleteMenu;
            Sides[0].SetBackground(Backgrounds[0]);
            Sides[1].SetBackground(Backgrounds[1]);
            Sides[2].SetBackground(Backgrounds[2]);
            Sides[3].SetBackground(Backgrounds[3]);
            Sides[4].SetBackground(Backgrounds[4]);
            // Checkbox 1 is ticked here because InputConcept already starts at 0, so ChangeInput1
            // would return without doing anything.
            InputCheckbox1.GetChild(0).renderer.enabled = true;
            InputCheckbox1.GetComponent<SimpleButton>().OnClick = ChangeInput1;
            InputCheckbox2.GetComponent<SimpleButton>().OnClick = ChangeInput2;
            InputCheckbox3.GetComponent<SimpleButton>().OnClick = ChangeInput3;
            InputCheckbox4.GetComponent<SimpleButton>().OnClick = ChangeInput4;
            InputConcept2.gameObject.SetActive(false);
            InputConcept3.gameObject.SetActive(false);
            InputConcept4.gameObject.SetActive(false);
            InputSettings.gameObject.SetActive(false);
            SoundSettings.gameObject.SetActive(false);
            SoundSlider.Value = PlayerData.GetSoundVolume();
            MusicSlider.Value = PlayerData.GetMusicVolume();
            SoundSlider.OnValueChanged = SoundChanged;
            MusicSlider.OnValueChanged = MusicChanged;
            MoneySlider.gameObject.SetActive(false);

            // Replays the saved scheme through the matching ChangeInput method. PlayerData already
            // holds that value, so the tutorial flag and click sound inside are skipped.
            if (PlayerData.GetInputConcept() == 1)
            {
                ChangeInput2();
            }
            if (PlayerData.GetInputConcept() == 2)
            {
                ChangeInput3();
            }
            if (PlayerData.GetInputConcept() == 3)
            {
                ChangeInput4();
            }


            // Every child of "#Cars" must carry a CarStats component, and a duplicate ID makes Add
            // throw. All colour variants start inactive, and ShowSelectedCar then turns on only
            // the saved one.
            Cars = new Dictionary<int, CarStats>();
            for (int i = 0; i < CarsObject.transform.childCount; i++)
            {
                var tr = CarsObject.transform.GetChild(i);
                var cr = tr.GetComponent<CarStats>();
                Cars.Add(cr.ID, cr);
                foreach (var col in cr.Colors)
                {
                    col.SetActive(false);
                }
            }

            var selectedBus = PlayerData.GetSelectedBus();
            // The saved bus is stored as "car_colour"; for example, "2_1" means car 2, colour 1.
            // int.Parse throws if either part is missing or not a number.
            var splitBus = selectedBus.Split(new []{"_"},System.StringSplitOptions.None);
            SelectedCar = int.Parse(splitBus[0]);
            SelectedColor = int.Parse(splitBus[1]);
            ShowSelectedCar();

        }
    }

    /// <summary>
    /// One step of a page turn. The current page moves from its drag offset by LevelMoveDistance in
    /// the turn direction, while the incoming page moves from the far side to 0. Moving left at
    /// value 0.5: the incoming page is at 50 - 25 = 25 and the current page is at offset - 25.
    /// </summary>
    void UpdateLevelsPanel(float value)
    {
        LevelPanel.transform.localPosition = new Vector3(LevelFlipbackDistance + ((LevelsMoveLeft ? -LevelMoveDistance : LevelMoveDistance))*value, LevelPanel.transform.localPosition.y, LevelPanel.transform.localPosition.z);
        OtherLevelPanel.transform.localPosition = new Vector3((LevelsMoveLeft ? LevelMoveDistance : -LevelMoveDistance) + ((LevelsMoveLeft ? -LevelMoveDistance : LevelMoveDistance)) * value, OtherLevelPanel.transform.localPosition.y, OtherLevelPanel.transform.localPosition.z);


    }

    /// <summary>
    /// When the slide ends, the two panel references are swapped so LevelPanel is always the
    /// visible page. The new page is parked at the origin, the old one is hidden for reuse, and the
    /// drag offset is cleared.
    /// </summary>
    void CompleteLevelsPanel(float value)
    {
        var tr = OtherLevelPanel;
        OtherLevelPanel = LevelPanel;
        LevelPanel = tr;
        LevelPanel.transform.localPosition = Vector3.zero;
        OtherLevelPanel.gameObject.SetActive(false);
        LevelFlipbackDistance = 0;
    }

    /// <summary>
    /// Moves forward six levels. The swoosh plays even if the request is then ignored. It returns
    /// while a slide runs or when already on the last page (start Count - 6). With 18 levels, pages
    /// start at 0, 6 and 12, and the Next arrow is hidden at 12. It also ends any drag, cancels the
    /// ease-back and hides Play, since the selection belonged to the old page.
    /// </summary>
    void NextLevels()
    {
        // Time.timeScale is raised to 1 only around PlayClipAtPoint and set back to 0, so the menu
        // keeps running with scaled time stopped. The same pattern recurs throughout.
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SwoshSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        if (LevelsMoveInterpolator.running) return;
        if (currentLevelStart == LevelData.Levels.Count -6) return;
        currentLevelStart += 6;
        if (currentLevelStart >= LevelData.Levels.Count)
        {
            currentLevelStart = 0;
        }

        LevelPrevious.renderer.enabled = true;

        if (currentLevelStart == LevelData.Levels.Count - 6)
        {
            LevelNext.renderer.enabled = false;
        }

        OtherLevelPanel.GetComponent<LevelPanel>().SetStart(currentLevelStart);
        OtherLevelPanel.transform.localPosition = new Vector3(LevelMoveDistance, 0, 0);
        OtherLevelPanel.gameObject.SetActive(true);

        LevelsMoveLeft = true;
        LevelsMoveInterpolator.value = 0.0f;
        LevelsMoveInterpolator.To(1, 0.5f);
        LevelStartMove = Vector3.zero;
        LevelFlipBack.Stop();
        LevelUnselected();
    }

    /// <summary>
    /// Mirror of NextLevels. It steps back six levels, returns on the first page, hides the
    /// Previous arrow on reaching 0, and brings the incoming page in from -LevelMoveDistance.
    /// </summary>
    void PreviousLevels()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SwoshSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        if (LevelsMoveInterpolator.running) return;
        if (currentLevelStart == 0) return;
        currentLevelStart -= 6;
        if (currentLevelStart < 0)
        {
            currentLevelStart = LevelData.Levels.Count - 6;
        }
        LevelNext.renderer.enabled = true;

        if (currentLevelStart == 0)
        {
            LevelPrevious.renderer.enabled = false;
        }

        OtherLevelPanel.GetComponent<LevelPanel>().SetStart(currentLevelStart);
        OtherLevelPanel.transform.localPosition = new Vector3(-LevelMoveDistance, 0, 0);
        OtherLevelPanel.gameObject.SetActive(true);

        LevelsMoveLeft = false;
        LevelsMoveInterpolator.value = 0.0f;
        LevelsMoveInterpolator.To(1, 0.5f);
        LevelStartMove = Vector3.zero;
        LevelFlipBack.Stop();
        LevelUnselected();

    }

    /// <summary>
    /// The price is the colour's list price. If the player already owns any colour of this bus, 80%
    /// of colour 0's price, rounded down, is subtracted: Prices[0] = 1000 and a colour priced 1500
    /// give 1500 - 800 = 700. UpdateGarageButtons shows a price using the same formula, so the two
    /// must change together. With too little money nothing happens. A purchase also makes the
    /// bought bus the selected one.
    /// </summary>
    void BuyCar()
    {
        var price = Cars[GarageCar].Prices[GarageColor];
        var haveAnyCar = false;
        for (int i = 0; i < Cars[GarageCar].Colors.Length; i++)
        {
            if (PlayerData.IsBusColorBought(GarageCar, i))
            {
                haveAnyCar = true;
                break;
            }
        }

        if (haveAnyCar)
        {
            price = Cars[GarageCar].Prices[GarageColor] - Mathf.FloorToInt(Cars[GarageCar].Prices[0]*0.8f);
        }
        if (PlayerData.GetMoney() >= price)
        {
            if (!PlayerData.IsBusColorBought(GarageCar, GarageColor))
            {
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(BuySound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
                AchievementTracker.AddBus();
                AchievementTracker.SpendMoney(price);
                AchievementTracker.Save();
                PlayerData.AddMoney(-price);
                PlayerData.BusColorBought(GarageCar, GarageColor);
                PlayerData.Save();
                MoneyText.Text = AddPoints(PlayerData.GetMoney());
                Tracking.BusBought(GarageCar, GarageColor, price);
                SelectedCar = GarageCar;
                SelectedColor = GarageColor;
                PlayerData.SetSelectedBus(SelectedCar, SelectedColor);
                PlayerData.Save();
            }

            // Runs for an already-owned colour too, so the buttons still refresh.
            UpdateGarageButtons();
        }


    }

    /// <summary>
    /// Clears the old glow, resets the selection to medal 0 and blanks the detail text until a
    /// medal is clicked. It then sets each medal's sprite frames to its earned tier: score 1 swaps
    /// only the icon, scores 2 and 3 also swap the inner, border and both flags, and score 0
    /// changes no frame.
    /// </summary>
    void OpenMedals()
    {
        MedalObjects[selectedAchievement].transform.FindChild("Glow").renderer.enabled = false;
        selectedAchievement = 0;
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SwoshInSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;

        AchievementTitle.Text = string.Empty;
        AchievementText.Text = string.Empty;
        AchievementMoneyText.Text = string.Empty;
        AchievementMoneyText.transform.GetChild(0).renderer.enabled = false;

        Medals.gameObject.SetActive(true);
        HideLogo();
        HideMainMenu();
        AchievementsOpened = true;
        ShowButton("Home", true);
        HideButton("Exit", true);
        UpdateSides();
        AchievementInterpolator.To(1);
        for (int i = 0; i < Achievements.Length; i++)
        {
            var score = PlayerData.GetMedal(Achievements[i]); 
            if (score == 1)
            {
                var icon = MedalObjects[i].transform.FindChild("Icon").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = Achievements[i] + "_Bronze.png";
            }

            if (score == 2)
            {
                var icon = MedalObjects[i].transform.FindChild("Inner").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = "SilverMedalInner.png";
                icon = MedalObjects[i].transform.FindChild("Border").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = "SilverMedalBorder.png";
                icon = MedalObjects[i].transform.FindChild("Flag0").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = "SilverMedalFlag.png";
                icon = MedalObjects[i].transform.FindChild("Flag1").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = "SilverMedalFlag.png";
                icon = MedalObjects[i].transform.FindChild("Icon").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = Achievements[i] + "_Silver.png";
            }
            if (score == 3)
            {
                var icon = MedalObjects[i].transform.FindChild("Inner").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = "GoldMedalInner.png";
                icon = MedalObjects[i].transform.FindChild("Border").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = "GoldMedalBorder.png";
                icon = MedalObjects[i].transform.FindChild("Flag0").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = "GoldMedalFlag.png";
                icon = MedalObjects[i].transform.FindChild("Flag1").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = "GoldMedalFlag.png";
                icon = MedalObjects[i].transform.FindChild("Icon").GetComponent<JALRAVEX_Sprite>();
                icon.FrameName = Achievements[i] + "_Gold.png";
            }
        }
    }

    /// <summary>
    /// Shows the Play button. On the levels screen, pressing it starts the chosen level through
    /// OpenLevels.
    /// </summary>
    public void LevelSelected()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        ShowButton("Play", false);
        UpdateSides();
    }

    public void LevelUnselected()
    {
        HideButton("Play", false);
        UpdateSides();
    }

    /// <summary>
    /// Play does two things. From the main menu it opens the levels screen on the first page. While
    /// levels are open, it loads the selected level: page start 6 plus selected 2 gives 8, which is
    /// passed to LoadLevel as 9. loadingLevel is set first, so Update fades the music out.
    /// </summary>
    void OpenLevels()
    {
        if (LevelsOpened)
        {
            loadingLevel = true;
            int LevelID = LevelPanel.GetComponent<LevelPanel>().startLevel + LevelPanel.GetComponent<LevelPanel>().selectedLevel;
            GameObject.FindObjectOfType<LevelLoader>().LoadLevel(LevelID+1, false);
        }
        else
        {
            Time.timeScale = 1;
            AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
            Time.timeScale = 0;
            Time.timeScale = 1;
            AudioSource.PlayClipAtPoint(SwoshInSound, Vector3.zero, PlayerData.GetSoundVolume());
            Time.timeScale = 0;
            // On the first page the Previous arrow is hidden and Next is shown.
            LevelPrevious.renderer.enabled = false;
            LevelNext.renderer.enabled = true;
            currentLevelStart = 0;
            Levels.gameObject.SetActive(true);

            LevelsOpened = true;
            HideLogo();
            HideMainMenu();
            ShowButton("Home", true);
            HideButton("Exit", true);
            UpdateSides();
            LevelPanel.GetComponent<LevelPanel>().SetStart(0);
            LevelsInterpolator.To(1);
        }
    }

    /// <summary>
    /// Clears LevelsOpened itself; for the other screens, Home clears the flag after the close
    /// call.
    /// </summary>
    void CloseLevels()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SwoshOutSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        LevelsOpened = false;
        ShowLogo();
        ShowButton("Play", false);
        ShowButton("Garage", false);
        ShowButton("Trophies", false);
        ShowButton("Settings", false);
        HideButton("Home", true);
        ShowButton("Exit", true);
        UpdateSides();
        LevelsInterpolator.To(0);
    }

    void CloseMedals()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SwoshOutSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        ShowButton("Play", false);
        ShowButton("Garage", false);
        ShowButton("Trophies", false);
        ShowButton("Settings", false);
        HideButton("Home", true);
        ShowButton("Exit", true);
        ShowLogo();
        AchievementInterpolator.To(0);
        UpdateSides();
    }

    /// <summary>
    /// Saves the browsed bus and colour as the player's bus and swaps Select for Selected without
    /// animation.
    /// </summary>
    void SelectCar()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        SelectedCar = GarageCar;
        SelectedColor = GarageColor;
        PlayerData.SetSelectedBus(SelectedCar, SelectedColor);
        PlayerData.Save();
        HideButton("Select", true);
        ShowButton("Selected", true);
    }

    /// <summary>
    /// value runs from 0 to 1. The backdrop is off at 0 and darkens up to alpha 0.75, while the
    /// medals slide in y from 44 at 0 to 12 at 1. UpdateLevels drives the same Background.
    /// </summary>
    void UpdateAchievements(float value)
    {
        Background.enabled = value > 0;
        Background.material.SetColor("_Color", new Color(0, 0, 0, value * 0.75f));
        Medals.localPosition = new Vector3(Medals.localPosition.x, 44f - 32*value, Medals.localPosition.z);

    }

    /// <summary>
    /// Same backdrop fade as UpdateAchievements; the level pages slide in y from 38.4 to 6.4.
    /// </summary>
    void UpdateLevels(float value)
    {
        Background.enabled = value > 0;
        Background.material.SetColor("_Color", new Color(0,0,0,value*0.75f));
        Levels.localPosition = new Vector3(Levels.localPosition.x, 38.4f - 32 * value, Levels.localPosition.z);
    }


    /// <summary>
    /// Toggles the colour picker. Closing copies the children into an array first, because
    /// DestroyImmediate removes each one from Colors at once and would shift child indexes during
    /// the loop. Opening builds one swatch per colour of the browsed bus; each starts at x 5 and
    /// moves to -4 * i, so colour 2 ends at -8. A colour object named "Red_Static" gets the frame
    /// "ColorRed.png".
    /// </summary>
    void ShowColors()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        if (ColorsShown)
        {

            var ltr = new Transform[Colors.transform.childCount];
            for (int i = 0; i < Colors.transform.childCount; i++)
            {
                ltr[i] = Colors.transform.GetChild(i);
            }

            foreach (var t in ltr)
            {
                DestroyImmediate(t.gameObject);
            }

            ColorsShown = false;
            Buttons["Paint"].SetSelected(false);
        }
        else
        {
            CurrentColors = new SimpleButton[Cars[GarageCar].Colors.Length];
            for (int i = 0; i < Cars[GarageCar].Colors.Length; i++)
            {
                var col = (GameObject)Instantiate(ColorPrefab);
                col.SetActive(true);
                col.transform.parent = Colors;
                col.transform.FindChild("ColorBackground").GetComponent<JALRAVEX_Sprite>().FrameName = "Color" + Cars[GarageCar].Colors[i].name.Replace("_Static", string.Empty) + ".png";
                col.transform.localPosition = new Vector3(5, 0, 0);
                var sb = col.GetComponent<SimpleButton>();
                sb.Data = i;
                sb.OnClickWithData = ChangeColor;
                sb.SetStartX(5);
                sb.SetToX(0 - i * 4);
                CurrentColors[i] = sb;
            }
            // Preselects the current colour; GarageColor must be below the bus's Colors.Length.
            CurrentColors[GarageColor].SetSelected(true);
            ColorsShown = true;
            Buttons["Paint"].SetSelected(true);
        }
    }

    /// <summary>
    /// Data is the swatch index. The old colour model is hidden and the old swatch unticked before
    /// switching, so only one model and one swatch stay active.
    /// </summary>
    void ChangeColor(object data)
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        Cars[GarageCar].Colors[GarageColor].SetActive(false);
        var ind = (int)data;
        CurrentColors[GarageColor].SetSelected(false);
        GarageColor = ind;
        CurrentColors[ind].SetSelected(true);
        Cars[GarageCar].Colors[GarageColor].SetActive(true);
        UpdateGarageButtons();
    }

    /// <summary>
    /// Resets the display to the player's saved bus. Every colour object of both the shown and the
    /// incoming bus is turned off first, so nothing is left over from an unfinished slide. Then the
    /// saved colour is activated and the bus is placed at the origin.
    /// </summary>
    void ShowSelectedCar()
    {
        if (ShownCar != null)
        {
            var cs = ShownCar.GetComponent<CarStats>();
            foreach (var col in cs.Colors)
            {
                col.SetActive(false);
            }
        }
        if (NextCarObject != null)
        {
            var cs = NextCarObject.GetComponent<CarStats>();
            foreach (var col in cs.Colors)
            {
                col.SetActive(false);
            }
        }
        var car = Cars[SelectedCar];
        car.Colors[SelectedColor].SetActive(true);
        ShownCar = car.gameObject;
        ShownCar.transform.localPosition = Vector3.zero;
    }


    /// <summary>
    /// Ignored while a slide runs. Below 0 it wraps to Count - 1, so with four buses, bus 0 goes to
    /// 3. Because ids are used as keys into Cars, they must run from 0 to Count - 1. The incoming
    /// bus enters from the left.
    /// </summary>
    void PreviousCar()
    {
        if (CarMoveInterpolator.running) return;
        var carId = GarageCar - 1;
        if (carId < 0)
        {
            carId += Cars.Count;
        }
        MoveCarLeft = false;
        MoveCar(carId);
    }

    /// <summary>
    /// Same as PreviousCar in the other direction: Count wraps to 0, and the incoming bus enters
    /// from the right.
    /// </summary>
    void NextCar()
    {
        if (CarMoveInterpolator.running) return;
        int carId = GarageCar + 1;
        if (carId >= Cars.Count)
        {
            carId -= Cars.Count; 
        }
        MoveCarLeft = true;
        MoveCar(carId);
    }

    /// <summary>
    /// Starts the swap to bus carId. The colour picker closes first because its swatches belong to
    /// the old bus. The incoming bus shows the selected colour if it is the selected bus, and
    /// colour 0 otherwise. GarageCar is updated right away, so the stats and buttons show the new
    /// bus while it slides in.
    /// </summary>
    void MoveCar(int carId)
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(SwoshSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        if (ColorsShown)
        {
            ShowColors();
        }

        // Ending the drag here stops Update from placing ShownCar, and the slide continues from
        // the current offset.
        GarageStartMove = Vector3.zero;
        NextCarObject = Cars[carId].gameObject;
        var col = 0;
        if (SelectedCar == carId)
        {
            col = SelectedColor;
        }
        NextCarObject.GetComponent<CarStats>().Colors[col].SetActive(true);
        CarMoveInterpolator.value = 0;
        CarMoveInterpolator.To(1, 0.5f);
        GarageFlipBack.Stop();
        GarageCar = carId;
        GarageColor = col;
        UpdateCarStats();
        UpdateGarageButtons();
    }

    /// <summary>
    /// Fades both arrows with alpha equal to value. Their colliders are on only from 0.9 upward, so
    /// the arrows can't be tapped for most of the fade. The renderers switch off only at exactly 0.
    /// </summary>
    void UpdateGarageArrows(float value)
    {
        garageLeft.collider.enabled = value >= 0.9f;
        garageRight.collider.enabled = value >= 0.9f;
        garageLeft.renderer.enabled = value > 0;
        garageRight.renderer.enabled = value > 0;
        garageLeft.renderer.material.SetColor("_Color", new Color(1,1,1,value));
        garageRight.renderer.material.SetColor("_Color", new Color(1, 1, 1, value));
    }

    /// <summary>
    /// Same two-object slide as UpdateLevelsPanel, using MoveDistance 20 and starting the outgoing
    /// bus from its drag offset.
    /// </summary>
    void CarMove(float value)
    {
        ShownCar.transform.localPosition = new Vector3(GarageFlipbackDistance + ((MoveCarLeft ? -MoveDistance : MoveDistance)) * value, ShownCar.transform.localPosition.y, ShownCar.transform.localPosition.z);
        NextCarObject.transform.localPosition = new Vector3((MoveCarLeft ? MoveDistance : -MoveDistance) + ((MoveCarLeft ? -MoveDistance : MoveDistance)) * value, NextCarObject.transform.localPosition.y, NextCarObject.transform.localPosition.z);
    }

    /// <summary>
    /// Hides every colour object of the outgoing bus and makes the incoming bus ShownCar. The
    /// offset is cleared so the next slide starts from 0.
    /// </summary>
    void CarMoveComplete(float value)
    {
        GarageFlipbackDistance = 0;
        var cs = ShownCar.GetComponent<CarStats>();
        foreach (var col in cs.Colors)
        {
            col.SetActive(false);
        }
        ShownCar = NextCarObject;
        NextCarObject = null;
    }

    void ShowGarageArrows()
    {
        garageArrowsInterpolator.To(1);
    }

    void HideGarageArrows()
    {
        garageArrowsInterpolator.To(0);
    }

    /// <summary>
    /// Star i lights when i is below the stat, so Speed 3 lights stars 0 to 2. Any stat of 5 or
    /// more lights all five.
    /// </summary>
    void UpdateCarStats()
    {
        var cs = Cars[GarageCar];
        WeightText.Text = cs.Weight+"t";
        for (int i = 0; i < SpeedStars.Length; i++)
        {
            SpeedStars[i].renderer.enabled = i < cs.Speed;
        }
        for (int i = 0; i < SteeringStars.Length; i++)
        {
            SteeringStars[i].renderer.enabled = i < cs.Steering;
        }
        for (int i = 0; i < BrakesStars.Length; i++)
        {
            BrakesStars[i].renderer.enabled = i < cs.Brakes;
        }
    }

    /// <summary>
    /// Saves on every slider change.
    /// </summary>
    void SoundChanged(float value)
    {
        PlayerData.SetSoundVolume(value);
        PlayerData.Save();
    }

    void MusicChanged(float value)
    {
        PlayerData.SetMusicVolume(value);
        PlayerData.Save();
    }

    void ShowMoney()
    {
        MoneyInterpolator.To(1);
    }

    void HideMoney()
    {
        MoneyInterpolator.To(0f);
    }

    /// <summary>
    /// Shared by ChangeInput1 to ChangeInput4. Each returns at once if its scheme is already
    /// active. Otherwise it ticks one checkbox, shows the matching control picture, and shows the
    /// tilt slider only for schemes 0 and 2. The tutorial flag and click sound fire only when the
    /// stored scheme differs, so they stay silent during the replay in Start. The new scheme is
    /// then stored and saved.
    /// </summary>
    void ChangeInput1()
    {
        if (InputConcept != 0)
        {
            InputConcept = 0;
            InputCheckbox1.GetChild(0).renderer.enabled = true;
            InputCheckbox2.GetChild(0).renderer.enabled = false;
            InputCheckbox3.GetChild(0).renderer.enabled = false;
            InputCheckbox4.GetChild(0).renderer.enabled = false;
            TiltInput.gameObject.SetActive(true);
            InputConcept1.gameObject.SetActive(true);
            InputConcept2.gameObject.SetActive(false);
            InputConcept3.gameObject.SetActive(false);
            InputConcept4.gameObject.SetActive(false);
            if (PlayerData.GetInputConcept() != 0)
            {
                IngameMenu.ShowTutorial = true;
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
            }
            PlayerData.SetInputConcept(0);
            PlayerData.Save();
        }
    }

    void ChangeInput2()
    {
        if (InputConcept != 1)
        {
            InputConcept = 1;
            InputCheckbox1.GetChild(0).renderer.enabled = false;
            InputCheckbox2.GetChild(0).renderer.enabled = true;
            InputCheckbox3.GetChild(0).renderer.enabled = false;
            InputCheckbox4.GetChild(0).renderer.enabled = false;
            TiltInput.gameObject.SetActive(false);
            InputConcept1.gameObject.SetActive(false);
            InputConcept2.gameObject.SetActive(true);
            InputConcept3.gameObject.SetActive(false);
            InputConcept4.gameObject.SetActive(false);
            if (PlayerData.GetInputConcept() != 1)
            {
                IngameMenu.ShowTutorial = true;
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
            }
            PlayerData.SetInputConcept(1);
            PlayerData.Save();
        }
    }

    void ChangeInput3()
    {
        if (InputConcept != 2)
        {
            InputConcept = 2;
            InputCheckbox1.GetChild(0).renderer.enabled = false;
            InputCheckbox2.GetChild(0).renderer.enabled = false;
            InputCheckbox3.GetChild(0).renderer.enabled = true;
            InputCheckbox4.GetChild(0).renderer.enabled = false;
            TiltInput.gameObject.SetActive(true);
            InputConcept1.gameObject.SetActive(false);
            InputConcept2.gameObject.SetActive(false);
            InputConcept3.gameObject.SetActive(true);
            InputConcept4.gameObject.SetActive(false);
            if (PlayerData.GetInputConcept() != 2)
            {
                IngameMenu.ShowTutorial = true;
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
            }
            PlayerData.SetInputConcept(2);
            PlayerData.Save();
        }
    }

    void ChangeInput4()
    {
        if (InputConcept != 3)
        {
            InputConcept = 3;
            InputCheckbox1.GetChild(0).renderer.enabled = false;
            InputCheckbox2.GetChild(0).renderer.enabled = false;
            InputCheckbox3.GetChild(0).renderer.enabled = false;
            InputCheckbox4.GetChild(0).renderer.enabled = true;
            TiltInput.gameObject.SetActive(false);
            InputConcept1.gameObject.SetActive(false);
            InputConcept2.gameObject.SetActive(false);
            InputConcept3.gameObject.SetActive(false);
            InputConcept4.gameObject.SetActive(true);
            if (PlayerData.GetInputConcept() != 3)
            {
                IngameMenu.ShowTutorial = true;
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
            }
            PlayerData.SetInputConcept(3);
            PlayerData.Save();
        }
    }

    void UpdateLogo(float value)
    {
        // The logo rises by up to 15 units above its starting y as value goes to 1.
        Logo.transform.localPosition = new Vector3(Logo.transform.localPosition.x, LogoStartY + value * 15, Logo.transform.localPosition.z);
    }

    void UpdateCarStats(float value)
    {
        // Slides the stats panel's left margin from -14 at 0 to 1 at 1.
        CarStatsSlider.MarginLeft = -14 + value * 15;
    }

    void UpdateMoney(float value)
    {
        // The money display is switched off only at exactly 0; its margin moves 15 units from
        // StartMoney.
        if (value == 0)
        {
            MoneySlider.gameObject.SetActive(false);
        }
        else
        {
            MoneySlider.gameObject.SetActive(true);
        }

        MoneySlider.MarginLeft = StartMoney + value * 15;
    }

    /// <summary>
    /// MenuInterpolator runs from 0 to 15, not 0 to 1 (see OpenSound), so the right margin moves
    /// from -6 to 9.
    /// </summary>
    void UpdateMenu(float value)
    {
        MenuSlider.MarginRight = -6 + value;
    }

    void ShowCarStats()
    {
        CarStatsInterpolator.To(1);
    }

    void HideCarStats()
    {
        CarStatsInterpolator.To(0);
    }

    void HideLogo()
    {
        LogoInterpolator.To(1, 0.5f);
    }

    void ShowLogo()
    {
        LogoInterpolator.To(0);
    }

    /// <summary>
    /// Applies the final value, then runs any pending OnFinishClose callback once and clears it.
    /// </summary>
    void CompleteMenu(float value)
    {
        UpdateMenu(value);
        if (OnFinishClose != null)
        {
            OnFinishClose();
            OnFinishClose = null;
        }
    }

    /// <summary>
    /// Opens on the player's saved bus and colour; UpdateGarageButtons at the end picks Buy, Select
    /// or Selected.
    /// </summary>
    void OpenGarage()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        ShowMoney();
        HideLogo();
        HideButton("Play", false);
        HideButton("Settings", false);
        HideButton("Garage", false);
        HideButton("Trophies", false);
        HideButton("Exit", true);
        ShowButton("Home", true);
        GarageOpened = true;
        ShowCarStats();
        Price.gameObject.SetActive(true);
        GarageCar = SelectedCar;
        GarageColor = SelectedColor;
        UpdateSides();
        ShowGarageArrows();
        UpdateCarStats();
        UpdateGarageButtons();
        
    }

    /// <summary>
    /// The colour picker closes first, while ColorsShown and GarageCar still refer to the current
    /// bus. Any slide or ease-back is stopped and the drag state cleared before ShowSelectedCar, so
    /// the saved bus is drawn at the origin.
    /// </summary>
    void CloseGarage()
    {

        if (ColorsShown)
        {
            ShowColors();
        }
        HideMoney();
        Price.gameObject.SetActive(false);
        ShowButton("Play", false);
        ShowButton("Settings", false);
        ShowButton("Garage", false);
        ShowButton("Trophies", false);
        HideButton("Selected",false);
        HideButton("Select", false);
        HideButton("Paint", false);
        HideButton("Buy", false);
        ShowButton("Exit", true);
        HideButton("Home", true);
        ShowLogo();
        GarageOpened = false;
        HideCarStats();
        HideGarageArrows();
        UpdateSides();
        CarMoveInterpolator.Stop();
        GarageFlipBack.Stop();
        GarageFlipbackDistance = 0f;
        GarageStartMove = Vector3.zero;
        ShowSelectedCar();
    }

    /// <summary>
    /// Paint is shown only for a bus with more than one colour. For an owned colour, Selected or
    /// Select appears, instantly if one of them was already visible so the swap doesn't animate,
    /// and the price is hidden. For an unowned colour, the price is shown with the same discount
    /// BuyCar charges, and Buy appears.
    /// </summary>
    void UpdateGarageButtons()
    {
        if (Cars[GarageCar].Colors.Length > 1)
        {
            ShowButton("Paint", false);
        }
        else
        {
            HideButton("Paint", false);
        }
        if (PlayerData.IsBusColorBought(GarageCar, GarageColor))
        {
            var instant = Buttons["Selected"].Visible || Buttons["Select"].Visible;
            if (SelectedCar == GarageCar && SelectedColor == GarageColor)
            {
                ShowButton("Selected", instant);
                HideButton("Select", instant);
            }
            else
            {
                ShowButton("Select", instant);
                HideButton("Selected", instant);
            }
            HideButton("Buy",false);
            Price.gameObject.SetActive(false);
        }
        else
        {
            var price = Cars[GarageCar].Prices[GarageColor];
            var haveAnyCar = false;
            for (int i = 0; i < Cars[GarageCar].Colors.Length; i++)
            {
                if (PlayerData.IsBusColorBought(GarageCar, i))
                {
                    haveAnyCar = true;
                    break;
                }
            }

            if (haveAnyCar)
            {
                price = Cars[GarageCar].Prices[GarageColor] - Mathf.FloorToInt(Cars[GarageCar].Prices[0] * 0.8f);
            }
            Price.gameObject.SetActive(true);
            Price.GetComponent<BitmapText>().Text = AddPoints(price);
           
            HideButton("Selected", false);
            HideButton("Select", false);
            ShowButton("Buy", false);
        }
        UpdateSides();
    }





    void OpenSound()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        Buttons["Sound"].SetSelected(true);
        Buttons["Controller"].SetSelected(false);
        InputSettings.gameObject.SetActive(false);
        SoundSettings.gameObject.SetActive(true);
        // The swoosh plays only when the panel isn't already fully out at 15, so switching between
        // Sound and Controller only clicks.
        if (MenuInterpolator.value != 15)
        {
            Time.timeScale = 1;
            AudioSource.PlayClipAtPoint(SwoshInSound, Vector3.zero, PlayerData.GetSoundVolume());
            Time.timeScale = 0;
        }
        MenuInterpolator.To(15);
        HideLogo();
    }

    void OpenController()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        Buttons["Sound"].SetSelected(false);
        Buttons["Controller"].SetSelected(true);
        InputSettings.gameObject.SetActive(true);
        SoundSettings.gameObject.SetActive(false);
        if (MenuInterpolator.value != 15)
        {
            Time.timeScale = 1;
            AudioSource.PlayClipAtPoint(SwoshInSound, Vector3.zero, PlayerData.GetSoundVolume());
            Time.timeScale = 0;
        }
        MenuInterpolator.To(15);
        HideLogo();
    }

    /// <summary>
    /// The settings panel isn't moved here; Home slides it back before calling this.
    /// </summary>
    void CloseSettings()
    {
        ShowButton("Play", false);
        ShowButton("Garage", false);
        ShowButton("Settings", false);
        ShowButton("Trophies", false);
        HideButton("Sound", false);
        HideButton("Controller", false);
        ShowButton("Exit", true);
        HideButton("Home", true);
        UpdateSides();
        Buttons["Sound"].SetSelected(false);
        Buttons["Controller"].SetSelected(false);
        SettingsOpened = false;
        ShowLogo();
        
    }

    void Exit()
    {
        Application.Quit();
    }

    /// <summary>
    /// Plays a click, then closes the first open screen in the order levels, trophies, garage,
    /// settings. With none open it does nothing more.
    /// </summary>
    void Home()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        if (LevelsOpened)
        {
            CloseLevels();
            return;
        }
        if (AchievementsOpened)
        {
            CloseMedals();
            AchievementsOpened = false;
            return;
        }

        if (GarageOpened)
        {
            CloseGarage();
            GarageOpened = false;
            return;
        }
        if (SettingsOpened)
        {
            if (MenuInterpolator.value != 0)
            {
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(SwoshOutSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;

                MenuInterpolator.To(0);
            }
            CloseSettings();
            return;
        }


        
    }

    /// <summary>
    /// Hides the four top-level buttons. Update counts the 0.5 timer down.
    /// </summary>
    void HideMainMenu()
    {
        HideAnimationTimer = 0.5f;
        HideButton("Play", false);
        HideButton("Garage", false);
        HideButton("Settings", false);
        HideButton("Trophies", false);

    }

    void OpenSettings()
    {
        Time.timeScale = 1;
        AudioSource.PlayClipAtPoint(ClickSound, Vector3.zero, PlayerData.GetSoundVolume());
        Time.timeScale = 0;
        HideMainMenu();
        
        HideButton("Exit", true);
        ShowButton("Home", true);
        ShowButton("Controller", false);
        ShowButton("Sound", false);
        UpdateSides();
        SettingsOpened = true;
    }

    void HideButton(string name, bool instant = false)
    {
        Buttons[name].Hide(instant);
    }

    void ShowButton(string name, bool instant = false)
    {
        Buttons[name].Show(instant);
    }
    

    /// <summary>
    /// Marks every position that holds a visible button, then expands those side bars and collapses
    /// the rest. A button Position outside 0 to 4 throws IndexOutOfRangeException.
    /// </summary>
    void UpdateSides()
    {
        var sides = new bool[] { false, false, false, false, false };
        foreach (var bt in Buttons.Values)
        {
            if (bt.Visible)
            {
                sides[bt.Position] = true;
            }
        }

        if (sides[0])
        {
            Sides[0].Expand();
        }else
        {
            Sides[0].Collapse();
        }
        if (sides[1])
        {
            Sides[1].Expand();
        }
        else
        {
            Sides[1].Collapse();
        }

        if (sides[2])
        {
            Sides[2].Expand();
        }
        else
        {
            Sides[2].Collapse();
        }
        if (sides[3])
        {
            Sides[3].Expand();
        }
        else
        {
            Sides[3].Collapse();
        }
        if (sides[4])
        {
            Sides[4].Expand();
        }
        else
        {
            Sides[4].Collapse();
        }
    }


    /// <summary>
    /// Eases the bus from its drag offset back to 0 after release: an offset of 3 at value 0.5
    /// gives x = 1.5. At value 1 the offset is cleared.
    /// </summary>
    void Flipback(float value)
    {
        ShownCar.transform.localPosition = new Vector3((1 - value) * GarageFlipbackDistance, ShownCar.transform.localPosition.y, ShownCar.transform.localPosition.z);
        if (value == 1)
        {
            GarageFlipbackDistance = 0;
        }
    }

    /// <summary>
    /// Same ease-back for the visible level page.
    /// </summary>
    void FlipbackLevel(float value)
    {
        LevelPanel.transform.localPosition = new Vector3((1 - value) * LevelFlipbackDistance, LevelPanel.transform.localPosition.y, LevelPanel.transform.localPosition.z);
        if (value == 1)
        {
            LevelFlipbackDistance = 0;
        }
    }





    void Update()
    {
        // The tilt indicators rotate by the stored tilt angle, in opposite directions.
        LeftTilt.transform.localRotation = Quaternion.AngleAxis(PlayerData.GetInputTilt(), Vector3.forward);
        RightTilt.transform.localRotation = Quaternion.AngleAxis(-PlayerData.GetInputTilt(), Vector3.forward);
        if (loadingLevel)
        {
            // The phase moves by 2 per second of unscaled time, which Time.timeScale 0 doesn't
            // stop, so a full fade in or out takes 0.5 s.
            musicPhase -= Time.unscaledDeltaTime*2;
            if (musicPhase < 0)
            {
                musicPhase = 0;
            }

        }
        else
        {
            musicPhase += Time.unscaledDeltaTime * 2;
            if (musicPhase > 1)
            {
                musicPhase = 1;
            }

        }
        // Volume is the music setting times 0.75 times the fade phase.
        Music.audio.volume = PlayerData.GetMusicVolume()*0.75f*musicPhase;
        var origSize = 9.0f/16.0f;
        var heightToWidth = camera.pixelHeight/camera.pixelWidth;
        // A 16:9 screen (height/width 0.5625) puts the buses at z 35. A taller 4:3 screen (0.75)
        // gives 35 + 0.1875 * 10 = 36.875, pushing them back.
        var carsZ = 35 + (heightToWidth - origSize)*10;

        // Writes only on change, and then also forces x to -0.75.
        if (CarsObject.transform.position.z != carsZ)
        {
            CarsObject.transform.position = new Vector3(-0.75f, CarsObject.transform.position.y, carsZ);
        }

        var caspect = camera.pixelWidth/camera.pixelHeight;

        // At an aspect of 1.332767 the stars text sits at x -12.75. Each unit of that ratio above
        // 1 moves it 12 units further left.
        StarsText.transform.localPosition = new Vector3(-12.75f - ((caspect/1.332767f - 1f)*12f), StarsText.transform.localPosition.y, StarsText.transform.localPosition.z);

        

        if (HideAnimationTimer > 0)
        {
            HideAnimationTimer -= Time.deltaTime;
            if (HideAnimationTimer <= 0)
            {
                HideAnimationTimer = 0;
            }
        }

        // On release, a click fires only if the ray hits the same collider recorded at press, so
        // sliding off a button cancels it. Input is ignored while the settings panel moves. A
        // SimpleButton runs its data handler before its plain one, and a collider carrying both a
        // SimpleButton and a Button runs all of them.
        if (Input.GetMouseButtonUp(0) && !MenuInterpolator.running)
        {
            RaycastHit hit;
            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider.transform == CurrentMouseDown)
                {
                    if (hit.collider.GetComponent<SimpleButton>() != null)
                    {
                        if (hit.collider.GetComponent<SimpleButton>().OnClickWithData != null)
                        {
                            hit.collider.GetComponent<SimpleButton>().OnClickWithData(hit.collider.GetComponent<SimpleButton>().Data);
                        }
                        if (hit.collider.GetComponent<SimpleButton>().OnClick != null)
                        {
                            hit.collider.GetComponent<SimpleButton>().OnClick();
                        }
                    }
                    if (hit.collider.GetComponent<Button>() != null)
                    {
                        if (hit.collider.GetComponent<Button>().OnClick != null)
                        {
                            hit.collider.GetComponent<Button>().OnClick();
                        }
                    }
                }
            }

                
            // Release also ends any drag and eases the offset back over 0.5 s. Set(0) restarts the
            // ease from the beginning.
            CurrentMouseDown = null;
            if (GarageStartMove != Vector3.zero)
            {
                GarageStartMove = Vector3.zero;
                GarageFlipBack.Set(0);
                GarageFlipBack.To(1, 0.5f);
            }
            if (LevelStartMove != Vector3.zero)
            {
                LevelStartMove = Vector3.zero;
                LevelFlipBack.Set(0f);
                LevelFlipBack.To(1, 0.5f);
            }
        }

        // While dragging in the garage, 200 px on a 1000 px wide screen gives 4.2, which is above
        // 4, so PreviousCar runs; dragging right brings the previous bus. MoveCar clears
        // GarageStartMove, so one drag swaps at most once.
        if (Input.GetMouseButton(0) && GarageStartMove != Vector3.zero)
        {
            var res = Input.mousePosition - GarageStartMove;
            GarageFlipbackDistance = res.x/camera.pixelWidth*GarageMoveFactor;
            
            if (GarageFlipbackDistance > 4)
            {
                PreviousCar();
            }
            if (GarageFlipbackDistance < -4)
            {
                NextCar();
            }
            
            ShownCar.transform.localPosition = new Vector3(GarageFlipbackDistance, ShownCar.transform.localPosition.y, ShownCar.transform.localPosition.z);

        }
        // Level drags work the same way, but the offset is clamped to 0 at either end, so the
        // first page can't be dragged right and the last page can't be dragged left.
        if (Input.GetMouseButton(0) && LevelStartMove != Vector3.zero)
        {
            var res = Input.mousePosition - LevelStartMove;
            LevelFlipbackDistance = res.x / camera.pixelWidth * LevelMoveFactor;
            
            if (LevelFlipbackDistance > 0 && currentLevelStart == 0)
            {
                LevelFlipbackDistance = 0;
            }
            if (LevelFlipbackDistance < 0 && currentLevelStart == LevelData.Levels.Count - 6)
            {
                LevelFlipbackDistance = 0;
            }

            if (LevelFlipbackDistance > 4)
            {
                PreviousLevels();
            }
            if (LevelFlipbackDistance < -4)
            {
                NextLevels();
            }

            LevelPanel.transform.localPosition = new Vector3(LevelFlipbackDistance, LevelPanel.transform.localPosition.y, LevelPanel.transform.localPosition.z);

        }
        // A press starts a drag only left of 85% of the screen width. The start point is shifted
        // left by the current offset in pixels, so the content continues without a jump: offset 2
        // on a 1000 px width puts the start about 95 px left of the pointer.
        if (Input.GetMouseButtonDown(0) && !MenuInterpolator.running)
        {
            if (LevelsOpened && !LevelsMoveInterpolator.running)
            {
                if (Input.mousePosition.x < camera.pixelWidth*0.85f)
                {
                    if (LevelFlipBack.running)
                    {
                        // When a drag starts while an ease-back is running, it picks up from the
                        // panel's current position. The start point is moved back by that offset in
                        // pixels, so the content does not jump.
                        LevelFlipbackDistance = (1 - LevelFlipBack.value) * LevelFlipbackDistance;
                        LevelFlipBack.Stop();
                    }

                    LevelStartMove = Input.mousePosition + new Vector3(-LevelFlipbackDistance / LevelMoveFactor * camera.pixelWidth, 0, 0);
                }
            }
            if (GarageOpened && !CarMoveInterpolator.running)
            {

                if (Input.mousePosition.x < camera.pixelWidth*0.85f)
                {
                    if (GarageFlipBack.running)
                    {
                        // Same pickup from a running ease-back as the level page above.
                        GarageFlipbackDistance = (1 - GarageFlipBack.value)*GarageFlipbackDistance;
                        GarageFlipBack.Stop();
                    }
                    GarageStartMove = Input.mousePosition + new Vector3(-GarageFlipbackDistance/GarageMoveFactor*camera.pixelWidth, 0, 0);
                }
            }



            // A slider thumb under the press takes priority and becomes Selected. Otherwise a
            // button's transform is recorded for the check on release.
            RaycastHit hit;
            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider.GetComponent<SliderThumb>() != null)
                {
                    hit.collider.GetComponent<SliderThumb>().Selected = true;
                }else
                if (hit.collider.GetComponent<SimpleButton>() != null || hit.collider.GetComponent<Button>() != null)
                {
                    CurrentMouseDown = hit.collider.transform;
                }
                
            }
        }
    }
}
