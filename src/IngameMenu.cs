/*
 * Runs the in-level overlay: a pause menu that slides in, with panels for sound and input scheme,
 * a dimming fade layer, a controls tutorial followed by a countdown, a floating label for
 * collected money, and a mouse and touch dispatcher that routes clicks to its buttons. Start wires
 * the named child buttons to their handlers and restores the saved volumes, tilt and input scheme.
 * Update then drives the timed effects each frame. Pausing works through Time.timeScale: handlers
 * set it to 0, and the game resumes when the countdown ends or when the fade layer has fully faded
 * out, so effects that must run while paused use unscaled time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class IngameMenu : MonoBehaviour
{
	#region UI Stuff
    public AudioClip SwoshInSound, SwoshOutSound, ClickSound;
	public AudioClip Beep1, Beep2;
	public AudioClip CollectSound;
    public GameObject Menu;
    /// <summary>
    /// FixToSide on the Menu object, whose MarginRight is set by UpdateMenu to slide the menu on
    /// and off screen.
    /// </summary>
    protected FixToSide MenuSlider;

    protected delegate void FinishClose();
    /// <summary>
    /// Keyed by each button's GameObject name with "Button" removed, so "PlayButton" becomes
    /// "Play". Start fills it, and the indexers elsewhere throw KeyNotFoundException if a name is
    /// absent.
    /// </summary>
    protected Dictionary<string, Button> Buttons;

    /// <summary>
    /// True while the settings buttons replace the main buttons; Exit then acts as a back button
    /// instead of leaving the level.
    /// </summary>
    protected bool SettingsOpened;
    protected bool GarageOpened;

    /// <summary>
    /// Drives the menu position. A value of -8 means hidden and deactivated, 0 means the main
    /// buttons are in view, and 15 means a settings panel is slid out.
    /// </summary>
    protected Interpolator MenuInterpolator;
    /// <summary>
    /// One-shot callback run by CompleteMenu when a menu animation ends, then cleared so it cannot
    /// run twice.
    /// </summary>
    protected FinishClose OnFinishClose;

    public ButtonSide[] Sides;
    public Transform[] Backgrounds;

    protected float HideAnimationTimer;
    protected FinishHide OnFinishHide;

    public Transform InputCheckbox1, InputCheckbox2, InputCheckbox3, InputCheckbox4;
    public Transform InputConcept1, InputConcept2, InputConcept3, InputConcept4;
    public Transform SoundSettings, InputSettings, LoadingScreen;

    public Transform Tutorials;
    public Transform ThrottleTutorial;
    public Transform BrakesTutorial;
    public Transform RotateSteerTutorial;
    public Transform StickSteerTutorial;

    public Renderer HealthStar;
    public Renderer TimeStar;

    public BitmapText DollarText;
    public BitmapText ReverseParkingText;
	public BitmapText CountdownText;

    /// <summary>
    /// Index 0 to 3 of the selected input scheme, mirrored into PlayerData. Each ChangeInput method
    /// compares against it so that reselecting the current scheme does nothing.
    /// </summary>
    protected int InputConcept;

    public Slider SoundSlider;
    public Slider MusicSlider;

    public Renderer FadeBackground;
    /// <summary>
    /// Opacity progress of the fade layer, from 0 (hidden) to 1 (fully dimmed), moved by Update at
    /// 2 per unscaled second.
    /// </summary>
    protected float FadePhase;
    protected bool Fade;

	public Slider TiltInputSlider;
	public Transform TiltInput;
	public Transform LeftTilt;
	public Transform RightTilt;

	/// <summary>
	/// Static and set while the pause menu or end screen is up. Update starts a pending tutorial
	/// only while it is false.
	/// </summary>
	public static bool Paused;
    /// <summary>
    /// Set by ShowEndscreen so that Open refuses to show the pause menu afterwards.
    /// </summary>
    protected bool GameEnded;

    public static IngameMenu Instance;

    public bool ShowReverse;

    public SimpleButton PauseButton;
    protected float TutorialTimer;
    /// <summary>
    /// Static, so it keeps its value across level loads. Once Update shows the tutorial it clears
    /// this flag, and only a change of input scheme sets it again.
    /// </summary>
    public static bool ShowTutorial = true;
    /// <summary>
    /// Starts at 3.9 so that CeilToInt of the remaining time yields 4, 3, 2, 1 as it counts down in
    /// unscaled seconds.
    /// </summary>
    protected float CountdownTimer = 3.9f;

    public GameObject Controller;

    /// <summary>
    /// Last countdown number shown. Because it starts at 4, the first whole number (ceil of 3.9)
    /// plays no beep; beeps begin when the shown number becomes 3.
    /// </summary>
    protected int lastNumber = 4;

    /// <summary>
    /// Looks up the UI objects by their child names under this transform and under Menu. Any
    /// missing child makes the following GetComponent or FindChild call throw
    /// NullReferenceException.
    /// </summary>
    private void Search()
    {
        Menu = transform.FindChild("Menu").gameObject;
        DollarText = transform.FindChild("CollectedDollars").GetComponent<BitmapText>();
        FadeBackground = transform.FindChild("FadeBackground").renderer;
        ReverseParkingText = transform.FindChild("ReverseParking").GetComponent<BitmapText>();

        PauseButton = transform.FindChild("PauseButton").GetComponent<SimpleButton>();

        Sides = new ButtonSide[4]
        {
            Menu.transform.Find("Side0").GetComponent<ButtonSide>(),
            Menu.transform.Find("Side1").GetComponent<ButtonSide>(),
            Menu.transform.Find("Side2").GetComponent<ButtonSide>(),
            Menu.transform.Find("Side3").GetComponent<ButtonSide>()
        };

        Backgrounds = new Transform[4]
        {
            Menu.transform.Find("Background0"),
            Menu.transform.Find("Background1"),
            Menu.transform.Find("Background2"),
            Menu.transform.Find("Background3")
        };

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

        SoundSlider = SoundSettings.FindChild("SoundSlider").GetComponent<Slider>();
        MusicSlider = SoundSettings.FindChild("MusicSlider").GetComponent<Slider>();
    }

    private void Start()
    {
		// Reset on every Start so each level begins with a fresh 4-3-2-1 countdown.
		CountdownTimer = 3.9f;

        Input.multiTouchEnabled = true;
        
        // The level starts frozen. Update restores timeScale 1 once the tutorial and countdown
        // finish.
        Time.timeScale = 0;

        // Search runs only when Start is called outside play mode. In play mode the references
        // assigned to the fields are used as they are.
        if(!Application.isPlaying)
            Search();

        if (Application.isPlaying)
        {
            Instance = this;

            ReverseParkingText.Text = LanguageTable.GetText("ReverseParking");

            Button[] buttons = Menu.GetComponentsInChildren<Button>();
            Buttons = new Dictionary<string, Button>();

            foreach (Button button in buttons)
            {
                // Dictionary.Add throws ArgumentException if two child buttons reduce to the same
                // key.
                Buttons.Add(button.name.Replace("Button", string.Empty), button);
            }

            // The settings sub-buttons start hidden instantly and with colliders off; OpenSettings
            // reveals them.
            HideButton("Sound", false);
            HideButton("Controller", false);

            PauseButton.OnClick = Open;
            Buttons["Play"].OnClick = Close;
            Buttons["Settings"].OnClick = OpenSettings;
            Buttons["Restart"].OnClick = Restart;
            Buttons["Exit"].OnClick = Exit;
            Buttons["Home"].OnClick = Exit;

            Buttons["Sound"].OnClick = OpenSound;
            Buttons["Controller"].OnClick = OpenController;

            MenuInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
            MenuInterpolator.OnUpdate = UpdateMenu;
            MenuInterpolator.OnComplete = CompleteMenu;

            // Each side panel gets the background with the same index; UpdateSides later expands
            // or collapses these panels.
            Sides[0].SetBackground(Backgrounds[0]);
            Sides[1].SetBackground(Backgrounds[1]);
            Sides[2].SetBackground(Backgrounds[2]);
            Sides[3].SetBackground(Backgrounds[3]);

            // Puts the UI in the state for scheme 0 directly. InputConcept starts at 0, so calling
            // ChangeInput1 here would return early.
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

            MenuSlider = Menu.GetComponent<FixToSide>();

            SoundSlider.Value= PlayerData.GetSoundVolume();
            MusicSlider.Value= PlayerData.GetMusicVolume();
            SoundSlider.OnValueChanged = SoundChanged;
            MusicSlider.OnValueChanged = MusicChanged;

			TiltInputSlider.Value = PlayerData.GetInputTilt();
			TiltInputSlider.OnValueChanged = TiltUpdate;

            Controller.SetActive(false);

            // Restores the saved scheme. PlayerData already holds that value, so the called method
            // plays no click and leaves ShowTutorial unchanged.
            if (PlayerData.GetInputConcept() == 1)
                ChangeInput2();
            if (PlayerData.GetInputConcept() == 2)
                ChangeInput3();
            if (PlayerData.GetInputConcept() == 3)
                ChangeInput4();

            // Starts the menu hidden: UpdateMenu(-8) sets MarginRight to -14 and deactivates Menu.
            MenuInterpolator.value = -8;
            UpdateMenu(-8);

            // Without a pending tutorial the countdown shows at once. Otherwise Update shows the
            // tutorial first and then reveals the countdown.
            if(!ShowTutorial)
                CountdownText.gameObject.SetActive(true);
        }
    }

	private void TiltUpdate(float value)
	{
		// Stores the tilt without calling PlayerData.Save; Update reads it back each frame to
		// rotate the tilt indicators.
		PlayerData.SetInputTilt (value);
	}

    /// <summary>
    /// Adds to the running total shown in the label. If the label is still up and past its slide-in
    /// (timer above 0.5), the timer restarts at 4.5 so the label stays in place. Otherwise it
    /// restarts at 5 and slides in again.
    /// </summary>
    public void AddDollars(int amount)
    {
        dollarCount += amount;

        if (dollarTimer > .5f)
            dollarTimer = 4.5f;
        else
            dollarTimer = 5f;

        Debug.Log(dollarTimer);

        DollarText.Text = "+" + AddPoints(dollarCount) + "$";
        DollarText.renderer.enabled = true;
    }

    /// <summary>
    /// Groups digits in threes with dots by taking 3-digit chunks from the right, then the leftover
    /// head. For 1234567, pos 4 gives ".567", pos 1 gives ".234.567", pos -2 takes the substring of
    /// length 1, giving "1.234.567". For 123, pos is 0, the loop is skipped, and the result is
    /// "123".
    /// </summary>
    private string AddPoints(int number)
    {
        string numToString = number + "";
        string temp = "";
        int pos = numToString.Length - 3;
        while (pos > 0)
        {
            temp = "." + numToString.Substring(pos, 3) + temp;
            pos -= 3;
        }
        temp = numToString.Substring(0, 3 + pos) + temp;
        return temp;
    }

    public void Close()
    {
		// timeScale is 1 only while the clips are started and goes back to 0 right after, so the
		// game stays frozen until Update finishes the fade-out.
		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
		AudioSource.PlayClipAtPoint (SwoshOutSound, Vector3.zero, PlayerData.GetSoundVolume ());
		Time.timeScale = 0;

        // Slides the menu out over 0.5 s. Clearing Fade makes Update fade the dim layer out over
        // 0.5 s, and at phase 0 Update sets timeScale to 1.
        MenuInterpolator.To(-8, .5f);
		Fade = false;
		Paused = false;
    }

    public void Restart()
    {
		// Reports the level end with reason "restart" before reloading the same level number
		// through the LevelLoader found in the scene.
		Tracking.EndLevel (QualityManager.Instance.GetPerformanceData (), MainGame.Instance.GetLevelData (), "restart");

		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
		Time.timeScale = 0;

        FindObjectOfType<LevelLoader>().LoadLevel(FindObjectOfType<MainGame>().LevelNum, false);
    }

    /// <summary>
    /// Does nothing after the end screen, or while the tutorial or countdown is running, so the
    /// pause menu cannot interrupt them.
    /// </summary>
    public void Open()
    {
        if (GameEnded || TutorialTimer > 0 || CountdownTimer > 0)
            return;

		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (SwoshInSound, Vector3.zero, PlayerData.GetSoundVolume ());
		AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
		Time.timeScale = 0;

        // Menu is activated before the slide because UpdateMenu(-8) deactivated it.
        Menu.SetActive(true);
        MenuInterpolator.To(0, .5f);
		Fade = true;
		Paused = true;
		Time.timeScale = 0;
    }

    public void ShowEndscreen(int stars,int time,int money)
    {
		// Freezes the game and keeps the fade layer dimmed. GameEnded blocks any later Open.
		Paused = true;
		Fade = true;
		Time.timeScale = 0;
        GameEnded = true;

        FindObjectOfType<EndScreen>().Show(stars, time, money);
    }

    private void SoundChanged(float value)
    {
        // Volume changes are saved immediately on every slider change.
        PlayerData.SetSoundVolume(value);
        PlayerData.Save();
    }

    private void MusicChanged(float value)
    {
        PlayerData.SetMusicVolume(value);
        PlayerData.Save();
    }

    /// <summary>
    /// Selects scheme 0: ticks checkbox 1, shows its control picture and the tilt setting, and
    /// hides the on-screen controller.
    /// </summary>
    private void ChangeInput1()
    {
        if (InputConcept == 0)
            return;

        InputConcept = 0;
        InputCheckbox1.GetChild(0).renderer.enabled = true;
        InputCheckbox2.GetChild(0).renderer.enabled = false;
        InputCheckbox3.GetChild(0).renderer.enabled = false;
        InputCheckbox4.GetChild(0).renderer.enabled = false;

        InputConcept1.gameObject.SetActive(true);
        InputConcept2.gameObject.SetActive(false);
        InputConcept3.gameObject.SetActive(false);
        InputConcept4.gameObject.SetActive(false);

		TiltInput.gameObject.SetActive (true);

        // A real change of the saved scheme plays a click and schedules the tutorial, which Update
        // shows once the game is unpaused.
        if (PlayerData.GetInputConcept() != 0)
        {
			Time.timeScale = 1;
			AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
			Time.timeScale = 0;

            ShowTutorial = true;
        }

        PlayerData.SetInputConcept(0);

        Controller.SetActive(false);
        PlayerData.Save();
    }

    /// <summary>
    /// Scheme 1: hides the tilt setting and activates the on-screen controller. Schemes 1 and 3 use
    /// the controller, while schemes 0 and 2 use tilt.
    /// </summary>
    private void ChangeInput2()
    {
        if (InputConcept == 1)
            return;

        InputConcept = 1;
        InputCheckbox1.GetChild(0).renderer.enabled = false;
        InputCheckbox2.GetChild(0).renderer.enabled = true;
        InputCheckbox3.GetChild(0).renderer.enabled = false;
        InputCheckbox4.GetChild(0).renderer.enabled = false;

        InputConcept1.gameObject.SetActive(false);
        InputConcept2.gameObject.SetActive(true);
        InputConcept3.gameObject.SetActive(false);
        InputConcept4.gameObject.SetActive(false);

		TiltInput.gameObject.SetActive (false);

        if (PlayerData.GetInputConcept() != 1)
        {
			Time.timeScale = 1;
			AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
			Time.timeScale = 0;

            ShowTutorial = true;
        }

        PlayerData.SetInputConcept(1);
        Controller.SetActive(true);
        PlayerData.Save();
    }

    /// <summary>
    /// Scheme 2 mirrors scheme 0 apart from the checkbox and picture; the tutorial shown for it
    /// differs only in leaving out the throttle hint.
    /// </summary>
    private void ChangeInput3()
    {
        if (InputConcept == 2)
            return;

        InputConcept = 2;
        InputCheckbox1.GetChild(0).renderer.enabled = false;
        InputCheckbox2.GetChild(0).renderer.enabled = false;
        InputCheckbox3.GetChild(0).renderer.enabled = true;
        InputCheckbox4.GetChild(0).renderer.enabled = false;

        InputConcept1.gameObject.SetActive(false);
        InputConcept2.gameObject.SetActive(false);
        InputConcept3.gameObject.SetActive(true);
        InputConcept4.gameObject.SetActive(false);

		TiltInput.gameObject.SetActive (true);

        if (PlayerData.GetInputConcept() != 2)
        {
			Time.timeScale = 1;
			AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
			Time.timeScale = 0;

            ShowTutorial = true;
        }

        PlayerData.SetInputConcept(2);
        Controller.SetActive(false);
        PlayerData.Save();
    }

    /// <summary>
    /// Scheme 3 mirrors scheme 1 apart from the checkbox and picture; its tutorial leaves out the
    /// throttle hint.
    /// </summary>
    private void ChangeInput4()
    {
        if (InputConcept == 3)
            return;

        InputConcept = 3;
        InputCheckbox1.GetChild(0).renderer.enabled = false;
        InputCheckbox2.GetChild(0).renderer.enabled = false;
        InputCheckbox3.GetChild(0).renderer.enabled = false;
        InputCheckbox4.GetChild(0).renderer.enabled = true;

        InputConcept1.gameObject.SetActive(false);
        InputConcept2.gameObject.SetActive(false);
        InputConcept3.gameObject.SetActive(false);
        InputConcept4.gameObject.SetActive(true);

		TiltInput.gameObject.SetActive (false);

        if (PlayerData.GetInputConcept() != 3)
        {
			Time.timeScale = 1;
			AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
			Time.timeScale = 0;

            ShowTutorial = true;
        }

        PlayerData.SetInputConcept(3);
        Controller.SetActive(true);
        PlayerData.Save();
    }

    /// <summary>
    /// Maps the interpolated value onto the menu's right margin. For example, 0 gives -6, 15 gives
    /// 9, and -8 gives -14. At exactly -8 the menu is also deactivated, which relies on the
    /// interpolator ending exactly on its target.
    /// </summary>
    private void UpdateMenu(float value)
    {
        MenuSlider.MarginRight = -6 + value;

        if (value == -8)
        {
            Menu.SetActive(false);
        }
    }

    /// <summary>
    /// Applies the final value so the end state, including deactivation at -8, is reached even if
    /// the last update was short of it.
    /// </summary>
    private void CompleteMenu(float value)
    {
        UpdateMenu(value);
        if (OnFinishClose != null)
        {
            OnFinishClose();
            OnFinishClose = null;
        }
    }

    /// <summary>
    /// Switches the settings panel to sound and marks the Sound button as selected, leaving
    /// Controller unselected.
    /// </summary>
    private void OpenSound()
    {
		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
		Time.timeScale = 0;

        Buttons["Sound"].SetSelected(true);
        Buttons["Controller"].SetSelected(false);

        InputSettings.gameObject.SetActive(false);
        SoundSettings.gameObject.SetActive(true);

        // The swoosh plays only if the panel is not already out, so switching between the sound
        // and controller panels is silent.
        if(MenuInterpolator.value != 15)
        {
			Time.timeScale = 1;
			AudioSource.PlayClipAtPoint (SwoshInSound, Vector3.zero, PlayerData.GetSoundVolume ());
			Time.timeScale = 0;
        }

        MenuInterpolator.To(15, .5f);
    }

    /// <summary>
    /// Same as OpenSound but shows the input panel; it plays no click sound of its own.
    /// </summary>
    private void OpenController()
    {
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

        MenuInterpolator.To(15, .5f);
    }

    /// <summary>
    /// Restores the main button set: Play, Settings and Restart reappear, Home and Exit swap back
    /// instantly, and the settings sub-buttons hide. The side panels are then re-fitted.
    /// </summary>
    private void CloseSettings()
    {
        ShowButton("Play", false);
        ShowButton("Settings", false);
        ShowButton("Restart", false);
        ShowButton("Home", true);
        HideButton("Exit", true);
        HideButton("Sound", false);
        HideButton("Controller", false);

        UpdateSides();

        Buttons["Sound"].SetSelected(false);
        Buttons["Controller"].SetSelected(false);

        SettingsOpened = false;
    }

    /// <summary>
    /// Used by both Exit and Home. With settings open it acts as back: it retracts the panel to 0
    /// if needed and restores the main buttons. Otherwise it asks MainGame to end the game and then
    /// call ToMenu.
    /// </summary>
    private void Exit()
    {
		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
		Time.timeScale = 0;

        if (SettingsOpened)
        {
            if (MenuInterpolator.value != 0)
            {
				Time.timeScale = 1;
				AudioSource.PlayClipAtPoint (SwoshOutSound, Vector3.zero, PlayerData.GetSoundVolume ());
				Time.timeScale = 0;

                MenuInterpolator.To(0, .5f);
            }
            
            CloseSettings();

            return;
        }

        MainGame.Instance.EndGame(ToMenu);
    }

    private void ToMenu()
    {
		// Reports the level end with reason "toMenu", loads an ad and asks the loader to show the
		// main menu.
		Tracking.EndLevel (QualityManager.Instance.GetPerformanceData (), MainGame.Instance.GetLevelData (), "toMenu");

        Advertisment.LoadAd();
        LevelLoader.Instance.LoadMainMenu(true);
    }

    private void HideMainMenu()
    {
        // Sets a 0.5 s timer that Update counts down in scaled time.
        HideAnimationTimer = 0.5f;
        
        HideButton("Play", false);
        HideButton("Settings", false);
        HideButton("Restart", false);
        HideButton("Home", true);
        ShowButton("Exit", true);
    }

    /// <summary>
    /// Swaps the main buttons for Sound and Controller (with Exit as back) and re-fits the side
    /// panels. The panel itself slides out only when one of those two buttons is clicked.
    /// </summary>
    private void OpenSettings()
    {
		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
		Time.timeScale = 0;

        HideMainMenu();

        ShowButton("Sound", false);
        ShowButton("Controller", false);

        UpdateSides();

        SettingsOpened = true;
    }

    private void HideButton(string name, bool instant=false)
    {
        // Turning the collider off keeps hidden buttons from being hit by Update's raycasts.
        Buttons[name].Hide(instant);
        Buttons[name].collider.enabled = false;
    }

    private void ShowButton(string name, bool instant = false)
    {
        Buttons[name].Show(instant);
        Buttons[name].collider.enabled = true;
    }

    /// <summary>
    /// Expands each side panel that holds at least one visible button, by the button's Position
    /// index (0 to 3), and collapses the rest. A Position outside 0 to 3 throws
    /// IndexOutOfRangeException.
    /// </summary>
    private void UpdateSides()
    {
        bool[] show = new bool[4] { false, false, false, false };

        foreach (Button button in Buttons.Values)
        {
            if (button.Visible)
                show[button.Position] = true;
        }

        if (show[0])
            Sides[0].Expand();
        else
            Sides[0].Collapse();

        if (show[1])
            Sides[1].Expand();
        else
            Sides[1].Collapse();

        if (show[2])
            Sides[2].Expand();
        else
            Sides[2].Collapse();

        if (show[3])
            Sides[3].Expand();
        else
            Sides[3].Collapse();
    }
	#endregion

    /// <summary>
    /// Button transform under the pointer at mouse-down. A click fires only if mouse-up hits the
    /// same transform.
    /// </summary>
    protected Transform CurrentMouseDown;

    /// <summary>
    /// Music fade factor from 0 to 1, moved by unscaled time so it also changes while the game is
    /// frozen.
    /// </summary>
    protected float musicPhase;

    private void Update()
    {
		// The two tilt indicators rotate by the saved tilt in opposite directions around the view
		// axis.
		LeftTilt.transform.localRotation = Quaternion.AngleAxis (PlayerData.GetInputTilt(), Vector3.forward);
		RightTilt.transform.localRotation = Quaternion.AngleAxis (-PlayerData.GetInputTilt(), Vector3.forward);

        // While the loader's background is shown, the music fades out over 1 s; otherwise it fades
        // in over 1 s.
        if(LevelLoader.Instance.Background.renderer.enabled)
        {
            musicPhase -= Time.unscaledDeltaTime;
            if (musicPhase < 0)
                musicPhase = 0;
        }
        else
        {
            musicPhase += Time.unscaledDeltaTime;
            if (musicPhase > 1)
                musicPhase = 1;
        }

        // For example, a music volume of 0.8 at phase 0.5 gives 0.8 × 0.75 × 0.5 = 0.3.
        audio.volume = PlayerData.GetMusicVolume() * 0.75f *musicPhase;

        // Shows the tutorial once the game is unpaused: it dims the screen, freezes time, hides
        // the countdown and starts a 5 s timer.
        if (!Paused && ShowTutorial)
        {
            Fade = true;
            FadePhase = 1;
			FadeBackground.material.SetColor ("_Color", new Color (1, 1, 1, 0.5f));
			ShowTutorial = false;
			TutorialTimer = 5f;
			Time.timeScale = 0;
			CountdownText.gameObject.SetActive (false);
			Tutorials.gameObject.SetActive (true);

			// Rotate steering is shown for schemes 0 and 2 and stick steering for schemes 1 and 3.
			// The throttle hint appears only for schemes 0 and 1, and the brake hint for all four.
			int inputType = PlayerData.GetInputConcept ();

			if(inputType == 0)
			{
				RotateSteerTutorial.gameObject.SetActive (true);
				StickSteerTutorial.gameObject.SetActive (false);
				ThrottleTutorial.gameObject.SetActive (true);
				BrakesTutorial.gameObject.SetActive (true);
			}
			
			if(inputType == 1)
			{
				RotateSteerTutorial.gameObject.SetActive (false);
				StickSteerTutorial.gameObject.SetActive (true);
				ThrottleTutorial.gameObject.SetActive (true);
				BrakesTutorial.gameObject.SetActive (true);
			}
			
			if(inputType == 2)
			{
				RotateSteerTutorial.gameObject.SetActive (true);
				StickSteerTutorial.gameObject.SetActive (false);
				ThrottleTutorial.gameObject.SetActive (false);
				BrakesTutorial.gameObject.SetActive (true);
			}
			
			if(inputType == 3)
			{
				RotateSteerTutorial.gameObject.SetActive (false);
				StickSteerTutorial.gameObject.SetActive (true);
				ThrottleTutorial.gameObject.SetActive (false);
				BrakesTutorial.gameObject.SetActive (true);
			}
        }

        if(TutorialTimer > 0)
        {
			// A frame longer than 0.25 s returns from the whole Update, so a hitch does not eat
			// tutorial time. The fade, money label and input handling are also skipped for that
			// frame.
			if(Time.unscaledDeltaTime > 0.25f)
				return;

			Time.timeScale = 0;

            // Holding the primary button skips the rest of the tutorial.
            if (Input.GetMouseButton(0))
                TutorialTimer = 0;

            TutorialTimer -= Time.unscaledDeltaTime;

            if(TutorialTimer <= 0)
            {
                TutorialTimer = 0;

                // When the countdown has already run out, time resumes directly. Otherwise the
                // countdown is revealed and keeps time frozen.
                if(CountdownTimer <= 0)
                {
					Time.timeScale = 1;
                    Fade = false;
                    
                }
                else
                {
                    CountdownText.gameObject.SetActive(true);
                }

                Tutorials.gameObject.SetActive(false);
            }
        }

		// Runs the countdown after any tutorial, in unscaled time, with the same 0.25 s frame
		// guard.
		if(TutorialTimer <= 0 && CountdownTimer > 0)
		{
			if(Time.unscaledDeltaTime > 0.25f)
				return;

			Time.timeScale = 0;

			// Beeps and updates the text each time the whole-second ceiling drops. For example,
			// 3.9 to 3.0 shows 4 (no beep, see lastNumber), 3.0 to 2.0 shows 3 with a beep, and so
			// on down to 1.
			if(lastNumber != Mathf.CeilToInt(CountdownTimer))
			{
				Time.timeScale = 1;
				AudioSource.PlayClipAtPoint(Beep1, Vector3.zero, PlayerData.GetSoundVolume());
				Time.timeScale = 0;

				lastNumber = Mathf.CeilToInt(CountdownTimer);
				CountdownText.Text = lastNumber + "";
			}

            // In the last half second the dim layer starts fading out, so it is clear as play
            // resumes.
            if(CountdownTimer < 0.5f)
            {
                Fade = false;
            }
            else
            {
                Fade = true;
                FadePhase = 1;
            }

			CountdownTimer -= Time.unscaledDeltaTime;

			// At zero it plays the final beep, hides the text, unfreezes time and enables the car
			// sounds.
			if(CountdownTimer <= 0)
			{
				Time.timeScale = 1;
				AudioSource.PlayClipAtPoint(Beep2, Vector3.zero, PlayerData.GetSoundVolume());
				Time.timeScale = 0;

                CountdownText.gameObject.SetActive(false);
				CountdownTimer = 0;
				Time.timeScale =1;
				CarSwitcher.Instance.ActivateSounds();
				Fade = false;
			}
		}

        // The reverse-parking hint is shown whenever ShowReverse is set.
        ReverseParkingText.renderer.enabled = ShowReverse;

        // The label slides from y 16 to 12.6 during the first 0.5 s, holds there, and slides back
        // during the last 0.5 s. It then hides and resets the total.
        if(dollarTimer > 0)
        {
            if(dollarTimer > 4.5f)
            {
                // For example, at timer 4.75 the label is at y = 16 − 3.4 × 0.25 × 2 = 14.3,
                // halfway in.
                DollarText.transform.localPosition = new Vector3(0, 16 - 3.4f * (5 - dollarTimer) * 2, 30.8f);
            }
            else if(dollarTimer < 0.5f)
            {
                DollarText.transform.localPosition = new Vector3(0, 16 - 3.4f * dollarTimer * 2, 30.8f);
            }
            else
            {
                DollarText.transform.localPosition = new Vector3(0, 12.6f, 30.8f);
            }
            // Scaled time is used here, so the label freezes in place while the game is paused.
            dollarTimer -= Time.deltaTime;

            if(dollarTimer <= 0)
            {
                DollarText.renderer.enabled = false;
                dollarTimer = 0;
                dollarCount = 0;
            }
        }

        // The fade moves toward its target at 2 per unscaled second, so a full fade takes 0.5 s,
        // matching the menu slide.
        if (Fade)
        {
            if (FadePhase < 1)
            {
                FadePhase += Time.unscaledDeltaTime * 2;
                if (FadePhase > 1)
                    FadePhase = 1;
            }
        }
        else
        {
            if (FadePhase > 0)
            {
                FadePhase -= Time.unscaledDeltaTime * 2;
                if (FadePhase <= 0)
                {
                    // Reaching zero here is how Close and the countdown's fade-out hand time back
                    // to the game.
                    Time.timeScale = 1;
                    FadePhase = 0;
                }
            }
        }

        if (FadePhase == 0)
        {
            FadeBackground.enabled = false;
        }
        else
        {
            FadeBackground.enabled = true;
            // The layer's alpha follows a quad ease-out of the phase, with the color kept white.
            FadeBackground.material.SetColor("_Color", new Color(1, 1, 1, Transition.QUAD_EASEOUT.GetValue(FadePhase)));
        }

        // Counts the hide timer down in scaled time and clamps it at 0.
        if(HideAnimationTimer > 0)
        {
            HideAnimationTimer -= Time.deltaTime;
            if(HideAnimationTimer <= 0)
            {
                HideAnimationTimer = 0;
            }
        }
        
		// Mouse-up is ignored while the menu is animating. CurrentMouseDown is cleared on every
		// release, whether or not a click fired.
		if(Input.GetMouseButtonUp(0) && !MenuInterpolator.running)
		{
			RaycastHit hit;
			
			if(Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
			{
				// A click needs mouse-down and mouse-up on the same collider, so dragging off a
				// button cancels it.
				if(hit.collider.transform == CurrentMouseDown)
				{
					if(hit.collider.GetComponent<SimpleButton>() != null)
					{
						// OnClickWithData runs before OnClick. A collider with both SimpleButton
						// and Button gets both sets of handlers.
						if(hit.collider.GetComponent<SimpleButton>().OnClickWithData != null)
						{
							hit.collider.GetComponent<SimpleButton>().OnClickWithData(hit.collider.GetComponent<SimpleButton>().Data);
						}
						if(hit.collider.GetComponent<SimpleButton>().OnClick != null)
						{
							hit.collider.GetComponent<SimpleButton>().OnClick();
						}
					}
					if(hit.collider.GetComponent<Button>() != null)
					{
						if(hit.collider.GetComponent<Button>().OnClick != null)
						{
							hit.collider.GetComponent<Button>().OnClick();
						}
					}
				}
			}
			CurrentMouseDown = null;
		}

        // Touch
        foreach (Touch touch in Input.touches)
        {
            // Every touch over a Controller marks it pressed and records the touch's fingerId.
            // This code only sets the flag and never clears it.
            RaycastHit hit;
            if (Physics.Raycast(camera.ScreenPointToRay(touch.position), out hit))
            {
                if (hit.collider.GetComponent<Controller>() != null)
                {
                    hit.collider.GetComponent<Controller>().MouseDown = true;
                    hit.collider.GetComponent<Controller>().Touch = touch.fingerId;
                }
            }
        }

        // Mouse-down is ignored while the menu is animating. A slider thumb takes priority over
        // buttons on the same hit.
        if(Input.GetMouseButtonDown(0) && !MenuInterpolator.running)
        {
            RaycastHit hit;

            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
            {
				if(hit.collider.GetComponent<SliderThumb>() != null)
				{
					hit.collider.GetComponent<SliderThumb>().Selected = true;
				}
                else if (hit.collider.GetComponent<SimpleButton>() != null || hit.collider.GetComponent<Button>() != null)
                {
                    CurrentMouseDown = hit.collider.transform;
                }
            }
        }
    }

    protected delegate void FinishHide();

    public delegate void LoadingScreenDelegate();
    protected LoadingScreenDelegate OnLoadingScreen;
    protected bool IsLoadingScreen;
    public static float LoadingScreenPhase;
    protected Transform LoadingScreenBackground;
    protected Transform LoadingScreenLoader;

    /// <summary>
    /// Time left on the money label, in scaled seconds; 5 means it has just appeared and 0 means it
    /// is hidden.
    /// </summary>
    protected float dollarTimer;
    /// <summary>
    /// Money total shown on the label, accumulated by AddDollars and reset when the label hides.
    /// </summary>
    protected int dollarCount;
}
