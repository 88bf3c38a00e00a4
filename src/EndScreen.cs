/*
 * Runs the end-of-level results panel. Show stores stars, time and money and hides every element.
 * Update then plays a timed reveal once Medal's waiting list is empty and the found medal reports
 * Ready. The reveal drops the panel in, pops a good or bad badge, grows one star per earned star,
 * counts up time and money, and slides in the menu, restart and next buttons. All timing uses
 * unscaled time. Each sound is played with timeScale set to 1 for the call and back to 0
 * afterwards. Each button click logs the level end through Tracking and asks LevelLoader for the
 * next level, the same level or the main menu.
 */
using UnityEngine;

public class EndScreen : MonoBehaviour {

    protected Interpolator moveInterpolator;

    protected Interpolator star0Interpolator;
    protected Interpolator star1Interpolator;
    protected Interpolator star2Interpolator;

    public AudioClip ClickSound;

    protected BitmapText DollarText;
    protected BitmapText TimeText;


    protected Transform Star0;
    protected Transform Star1;
    protected Transform Star2;
    
    protected Transform MenuButton;
    protected Transform NextButton;
	protected Transform RestartButton;
    protected Transform NextButtonLocked;

    protected Transform DollarIcon;
    protected Transform TimeIcon;

    protected Transform Good;
    protected Transform Bad;

    protected BitmapText StarsNeeded;

    /// <summary>
    /// _Time, _Money and _Stars hold the values passed to Show; Update reads them every frame of
    /// the reveal.
    /// </summary>
    protected int _Time;
    protected int _Money;
    protected int _Stars;


    protected int ToTime;
    protected int ToMoney;

    /// <summary>
    /// Phase counts the unscaled seconds since the reveal began; every step below is triggered by
    /// comparing it with a fixed time.
    /// </summary>
    protected float Phase = 0;

    protected bool Playing = false;


    public AudioClip StarSound;
    public AudioClip SwoshSound;
    public AudioClip SwoshInSound;
    public AudioClip CounterSound;

    protected bool counter1Played = false;
    protected bool counter2Played = false;
    protected bool counter3Played = false;

    /// <summary>
    /// CanAdvance is cleared by Show when the player's total stars fall short of what the level
    /// requires; while it is false, NextLevel does nothing and the locked overlay is shown instead.
    /// </summary>
    protected bool CanAdvance = true;

    private Medal medal;

    protected bool shown = false;

    protected bool CanLoadLevel = false;
    protected AsyncOperation levelLoading;
	/// <summary>
	/// Child objects are found by name, so the panel must contain Dollar, Time, Star0 to Star2,
	/// Good, Bad, TimeIcon, DollarIcon and the three buttons. Each star that gets animated is the
	/// first child of its holder.
	/// </summary>
	void Start () {
        moveInterpolator = new Interpolator(Transition.BACK_EASEOUT);
        moveInterpolator.OnUpdate = UpdatePosition;

	    DollarText = transform.FindChild("Dollar").GetComponent<BitmapText>();
        TimeText = transform.FindChild("Time").GetComponent<BitmapText>();

        Star0 = transform.FindChild("Star0").GetChild(0);
        Star1 = transform.FindChild("Star1").GetChild(0);
        Star2 = transform.FindChild("Star2").GetChild(0);

        Good = transform.FindChild("Good");
        Bad = transform.FindChild("Bad");

        TimeIcon = transform.FindChild("TimeIcon");
        DollarIcon = transform.FindChild("DollarIcon");

        star0Interpolator = new Interpolator(Transition.QUAD_EASEOUT);
	    star0Interpolator.OnUpdate = UpdateStar0;

        star1Interpolator = new Interpolator(Transition.QUAD_EASEOUT);
        star1Interpolator.OnUpdate = UpdateStar1;

        star2Interpolator = new Interpolator(Transition.QUAD_EASEOUT);
        star2Interpolator.OnUpdate = UpdateStar2;

	    MenuButton = transform.FindChild("MenuButton");
	    NextButton = transform.FindChild("NextButton");
	    // NextButtonLocked is a child of NextButton, and StarsNeeded is the first child of
	    // NextButtonLocked, so hiding and showing follow that nesting.
	    NextButtonLocked = NextButton.FindChild("NextButtonLocked");

	    StarsNeeded = NextButtonLocked.GetChild(0).GetComponent<BitmapText>();

	    RestartButton = transform.FindChild("RestartButton");

        NextButton.GetComponent<SimpleButton>().OnClick = NextLevel;
        RestartButton.GetComponent<SimpleButton>().OnClick = RestartLevel;
        MenuButton.GetComponent<SimpleButton>().OnClick = ToMenu;

	    
	}

    public void Show(int _Stars, int _Time, int _Money)
    {
        // shown makes Show run only once; later calls return immediately.
        if (shown)
        {
            return;
        }
        // Update reads medal only after Playing is set below, and && stops the check early, so
        // medal is never read before Show.
        medal = FindObjectOfType<Medal>();
        medal.CanShow = true;
        this._Stars = _Stars;
        this._Time = _Time;
        this._Money = _Money;

        // Everything starts hidden or at zero scale so that Update can reveal each part in turn.
        NextButton.renderer.enabled = false;
        NextButtonLocked.renderer.enabled = false;

        MenuButton.renderer.enabled = false;
        RestartButton.renderer.enabled = false;

        StarsNeeded.renderer.enabled = false;
        
        Star0.renderer.enabled = false;
        Star1.renderer.enabled = false;
        Star2.renderer.enabled = false;

        TimeText.Text = string.Empty;
        DollarText.Text = string.Empty;

        TimeIcon.transform.localScale = Vector3.zero;
        DollarIcon.transform.localScale = Vector3.zero;

        Playing = true;

        Phase = 0;

        MainGame g = MainGame.Instance;
        int neededStars = 0;
        // If LevelNum is past the end of LevelData.Levels, neededStars stays 0 and the next button
        // is never locked.
        if (LevelData.Levels.Count > g.LevelNum)
        {
            neededStars = LevelData.Levels[g.LevelNum].NeededStars;
        }

        // For example, with 12 stars needed and 9 owned, StarsNeeded shows "12" and CanAdvance
        // becomes false.
        if (PlayerData.GetStars() < neededStars)
        {
            StarsNeeded.Text = neededStars + string.Empty;
            CanAdvance = false;
        }

        shown = true;

        Advertisment.LoadAd();

    }

    void NextLevel()
    {
		if (CanAdvance) {
			Tracking.EndLevel (QualityManager.Instance.GetPerformanceData(), MainGame.Instance.GetLevelData(),"successNextLevel");

			// timeScale is raised to 1 only around the click sound and then set back to 0.
			Time.timeScale = 1;
			AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
			Time.timeScale = 0;

			// While LevelNum is below the level count, level LevelNum + 1 is loaded; otherwise the
			// main menu is.
			if (MainGame.Instance.LevelNum < LevelData.Levels.Count) {
				LevelLoader.Instance.LoadLevel (FindObjectOfType<MainGame> ().LevelNum + 1, true);
			} else {
				LevelLoader.Instance.LoadMainMenu (true);
			
			}


			
		}
    }

    void RestartLevel()
    {
		Tracking.EndLevel (QualityManager.Instance.GetPerformanceData(), MainGame.Instance.GetLevelData(),"successRestartLevel");
		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
		Time.timeScale = 0;

        // Reloads the same LevelNum.
        LevelLoader.Instance.LoadLevel(FindObjectOfType<MainGame>().LevelNum, true);


    }

    void ToMenu()
    {
		Tracking.EndLevel (QualityManager.Instance.GetPerformanceData(), MainGame.Instance.GetLevelData(),"successToMenu");

		Time.timeScale = 1;
		AudioSource.PlayClipAtPoint (ClickSound, Vector3.zero, PlayerData.GetSoundVolume ());
		Time.timeScale = 0;
        LevelLoader.Instance.LoadMainMenu(true);
        


    }

    void UpdateStar0(float value)
    {
        UpdateStar(0, value);
    }

    void UpdateStar1(float value)
    {
        UpdateStar(1, value);
    }

    void UpdateStar2(float value)
    {
        UpdateStar(2, value);
    }

    void UpdateStar(int num, float value)
    {
        // This is a back ease-out on the star's scale, with t = 1 - value and s = 2.618. Value 0
        // gives scale 0 and value 1 gives 1. At value 0.5, t = 0.5 and x = 1 - 0.25 × (3.618 × 0.5
        // - 2.618) ≈ 1.20, so the star overshoots before settling.
        float t = 1 - value;
        float s = 2.618f;
        float x = 1 - (Mathf.Pow(t, 2) * ( (s + 1) * t - s));
        // Alpha reaches full halfway through: value 0.25 gives 0.5, and any value from 0.5 upward
        // gives 1.
        float o = value * 2;
        if (o > 1)
        {
            o = 1;
        }
        
        if (num == 0)
        {
            Star0.renderer.enabled = true;
            Star0.transform.localScale = new Vector3(x, x, x);
            Star0.renderer.material.SetColor("_Color", new Color(1,1,1,o));
        }

        if (num == 1)
        {
            Star1.renderer.enabled = true;
            Star1.transform.localScale = new Vector3(x, x, x);
            Star1.renderer.material.SetColor("_Color", new Color(1, 1, 1, o));
        }

        if (num == 2)
        {
            Star2.renderer.enabled = true;
            Star2.transform.localScale = new Vector3(x, x, x);
            Star2.renderer.material.SetColor("_Color", new Color(1, 1, 1, o));
        }
    }

    void UpdatePosition(float value)
    {
        // Value 0 puts the panel at y 10 (off-screen above), and value 1 puts it at y 0.2.
        transform.localPosition = new Vector3(0, 10 - value*9.8f, transform.localPosition.z);
    }
	// Update is called once per frame
    bool played = false;
    bool swooshPlayed = false;
	void Update () {

        // The reveal waits until Medal's static waiting list is empty and this panel's medal is
        // Ready.
        if (Playing && Medal.waiting.Count == 0 && medal.Ready)
        {

            // Phase is still 0 only on the first frame that passes the gate, before it is advanced
            // below, so the swoosh-in sound plays at the start.
            if (Phase == 0)
            {
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(SwoshInSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
            }

            if (!played)
            {
                // The value is reset to 0 so that the panel drops from y 10 even if the
                // interpolator moved before.
                moveInterpolator.value = 0;
                moveInterpolator.To(1, 0.5f);
                played = true;
            }
            Phase += Time.unscaledDeltaTime;

            // Each missing star pulls every later step 0.25 s earlier: 3 stars gives 0, 1 star
            // gives 0.5 and 0 stars gives 0.75, so the sequence does not pause for stars that
            // never appear.
            float lowered = (3 - _Stars)*0.25f;

            if (Phase > 0.5f)
            {
                float px = Phase - 0.5f;
                if (px > 1)
                {
                    px = 1;
                }
                px = Transition.BACK_EASEOUT.GetValue(px);

                if (_Stars == 0)
                {
                    Bad.renderer.enabled = true;
                    Bad.transform.localScale = new Vector3(px, px, px);
                }
                else
                {
                    
                    Good.renderer.enabled = true;
                    Good.transform.localScale = new Vector3(px, px, px);
                }
            }
            

            // Stars start at Phase 0.5, 0.75 and 1, but only if earned. The renderer.enabled
            // check, which UpdateStar sets, keeps a shown star from being started again.
            if (Phase > 0.5f && _Stars > 0 && !Star0.renderer.enabled)
            {
                star0Interpolator.To(1, 0.5f);
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(StarSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
            }


            if (Phase > 0.75f && _Stars > 1 && !Star1.renderer.enabled)
            {
                star1Interpolator.To(1, 0.5f);
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(StarSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
            }

            if (Phase > 1 && _Stars > 2 && !Star2.renderer.enabled)
            {
                star2Interpolator.To(1, 0.5f);
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(StarSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
            }



            // The time icon pops in at 1.5 - lowered, scaling over half a second because px is the
            // elapsed time times 2.
            if (Phase > 1.5f - lowered)
            {
                
                if (_Stars>0 && !counter1Played)
                {
                    Time.timeScale = 1;
                    AudioSource.PlayClipAtPoint(CounterSound, Vector3.zero, PlayerData.GetSoundVolume());
                    Time.timeScale = 0;
                    counter1Played = true;
                }
                float px = (Phase - (1.5f - lowered))*2f;
                if (px > 1)
                {
                    px = 1;
                }
                px = Transition.BACK_EASEOUT.GetValue(px);
                

                TimeIcon.transform.localScale = new Vector3(px, px, px);

                if (Phase > 1.75f - lowered)
                {
                    
                    float tpx = Phase - (1.75f - lowered);
                    if (tpx > 1)
                    {
                        tpx = 1;
                    }

                    if (_Stars == 0)
                    {
                        TimeText.Text = "--:--";
                        // lowered is recomputed each frame, so this increment shifts later steps
                        // only for the current frame. With zero stars, lowered goes from 0.75 to
                        // 1.75 once Phase passes 1.0, so the money step at 2.75 - 1.75 = 1.0 also
                        // runs in that same frame.
                        lowered++;
                    }
                    else
                    {
                        // The time counts up over one second: tpx is the elapsed time clamped to
                        // 1, so _Time 95 at tpx 0.5 shows 47 as "00:47".
                        TimeText.Text = ParseTime((int) (_Time*tpx));
                    }
                    
                }
            }

            

            if (Phase > 2.75f - lowered)
            {
                if (_Stars > 0 && !counter2Played)
                {
                    Time.timeScale = 1;
                    AudioSource.PlayClipAtPoint(CounterSound, Vector3.zero, PlayerData.GetSoundVolume());
                    Time.timeScale = 0;
                    counter2Played = true;
                }
                float px = (Phase - (2.75f - lowered)) * 2f;
                
                if (px > 1)
                {
                    px = 1;
                }
                px = Transition.BACK_EASEOUT.GetValue(px);

                DollarIcon.transform.localScale = new Vector3(px, px, px);

                if (Phase > 3 - lowered)
                {

                    float tpx = Phase - (3 - lowered);
                    if (tpx > 1)
                    {
                        tpx = 1;
                    }

                    if (_Stars == 0)
                    {
                        DollarText.Text = "0";
                        lowered++;
                    }
                    else
                    {
                        // Money counts up the same way over one second, formatted with dot
                        // separators.
                        DollarText.Text = AddPoints((int) (_Money*tpx));
                    }

                    
                }
            }


            // Buttons slide from y -22.18 to -12.18 over half a second with an ease-in. Menu
            // starts at 4, restart at 4.1 and next at 4.2 seconds, each minus lowered.
            if (Phase > 4 - lowered)
            {
                float px = (Phase - (4 - lowered)) * 2;

                if (px > 1)
                {
                    px = 1;
                }
                px = Transition.QUAD_EASEIN.GetValue(px);

                MenuButton.transform.localPosition = new Vector3(MenuButton.transform.localPosition.x, -12.18f - (1-px)*10, MenuButton.transform.localPosition.z);
                MenuButton.renderer.enabled = true;

            }

            if (Phase > 4.1f - lowered)
            {
                float px = (Phase - (4.1f - lowered)) * 2;

                if (px > 1)
                {
                    px = 1;
                }
                px = Transition.QUAD_EASEIN.GetValue(px);

                RestartButton.transform.localPosition = new Vector3(RestartButton.transform.localPosition.x, -12.18f - (1 - px) * 10, RestartButton.transform.localPosition.z);
                RestartButton.renderer.enabled = true;

            
            }

            if (Phase > 4.2f - lowered)
            {
                // The locked overlay and the needed-star count appear only when advancing is
                // blocked.
                if (!NextButtonLocked.renderer.enabled && !CanAdvance)
                {
                    NextButtonLocked.renderer.enabled = true;
                    StarsNeeded.renderer.enabled = true;
                }
                float px = (Phase - (4.2f - lowered)) * 2;

                if (px > 1)
                {
                    px = 1;
                }
                px = Transition.QUAD_EASEIN.GetValue(px);


                NextButton.transform.localPosition = new Vector3(NextButton.transform.localPosition.x, -12.18f - (1 - px) * 10, NextButton.transform.localPosition.z);
                NextButton.renderer.enabled = true;

            }

            // The final swoosh plays once, just after the last button begins to move.
            if (!swooshPlayed && Phase > 4.3f - lowered)
            {
                Time.timeScale = 1;
                AudioSource.PlayClipAtPoint(SwoshSound, Vector3.zero, PlayerData.GetSoundVolume());
                Time.timeScale = 0;
                swooshPlayed = true;
            }
        }

	}

    /// <summary>
    /// Minutes come from integer division by 60, and each part is padded to two digits: 125 becomes
    /// "02:05".
    /// </summary>
    protected string ParseTime(int time)
    {
        // 1, Find minutes
        int minutes = Mathf.FloorToInt(time / 60);

        // 2, Find seconds
        int seconds = time - (minutes * 60);

        string m = "" + minutes;
        string s = "" + seconds;

        if (m.Length == 1)
        {
            m = "0" + m;

        }

        if (s.Length == 1)
        {
            s = "0" + s;

        }

        // 3, Convert into strings
        return m + ":" + s;
    }

    /// <summary>
    /// Inserts "." before every group of three digits, counting from the right. For 1234567, i runs
    /// 4 then 1 and builds ".234.567", then ends at -2, so Substring(0, 1) adds "1" to give
    /// "1.234.567". For 123 the loop is skipped and Substring(0, 3) returns "123".
    /// </summary>
    protected string AddPoints(int number)
    {
        string num = "" + number;
        string res = "";
        int i = num.Length - 3;
        for (; i > 0; i -= 3)
        {
            res = "." + num.Substring(i, 3) + res;
        }
        
        res = num.Substring(0, 3 + i) + res;

        return res;
    }
}
