/*
 * Drives scene changes behind a fading loading screen with an optional advertisement. LoadLevel or
 * LoadMainMenu starts an async load with activation held back. Update then fades Phase from 0 to
 * 1, shows the ad once the screen is fully covered, and lets the scene activate when no ad is
 * needed or the ad counts as shown. The static ShowLoadingScreen flag keeps its value across the
 * scene switch, so the new scene's Start begins covered. With no load running, Update fades back
 * out, unpauses and hides the screen.
 */
using UnityEngine;

public class LevelLoader : MonoBehaviour {

	public static int CurrentAd = 1;

	public Transform LoadingScreen;

	public Renderer Background;
	public Renderer Loader;

	protected AsyncOperation CurrentLoader = null;

	public static bool ShowLoadingScreen = false;

	protected float Phase;

	protected bool AdShown = false;
	protected bool NeedAd = false;

	protected int AdNum = 0;

	public static LevelLoader Instance;
	protected float loadLevelTimer;

	protected float lagTime = 0;
	protected float waitingTimer = 0;

	// Use this for initialization
	public void Start () {
		Instance = this;

		if (LoadingScreen == null)
		{
			LoadingScreen = GameObject.Find( "LoadingScreen").transform;
		}

		if (ShowLoadingScreen)
		{
			Phase = 1;
			Loader.enabled = true;
			Background.enabled = true;
			Loader.sharedMaterial.SetColor("_Color", Color.white);
			Background.sharedMaterial.SetColor("_Color", Color.white);

			LoadingScreen.gameObject.SetActive(true);
		}else
		{
			Phase = 0;
			Loader.sharedMaterial.SetColor("_Color", new Color(1, 1, 1, 0));
			Background.sharedMaterial.SetColor("_Color", new Color(1, 1, 1, 0));
			Loader.enabled = false;
			Background.enabled = false;
		}
	}

	public void LoadLevel(int num, bool showAdvertisment = true)
	{
		// Only one load runs at a time; requests made while CurrentLoader is set are ignored.
		if (CurrentLoader != null)
		{
			return;
		}

		LoadingScreen.gameObject.SetActive(true);

		NeedAd = showAdvertisment;

		// Single digits are padded, so 7 loads Level07 and 12 loads Level12.
		string levelText = "" + num;

		if( levelText.Length == 1)
		{
			levelText = "0" + levelText;
		}

		CurrentLoader = Application.LoadLevelAsync("Level" + levelText);
		CurrentLoader.allowSceneActivation = false;
		ShowLoadingScreen = true;

		if( NeedAd)
		{
			Advertisment.OnComplete = CompleteAd;
		}
	}

	void CompleteAd()
	{
		loadLevelTimer = 1;
	}

	public void LoadMainMenu(bool showAdvertisment = true)
	{
		if (CurrentLoader != null)
		{
			return;
		}
		
		LoadingScreen.gameObject.SetActive(true);
		NeedAd = showAdvertisment;
		
		CurrentLoader = Application.LoadLevelAsync("MainMenu");
		CurrentLoader.allowSceneActivation = false;
		ShowLoadingScreen = true;
		
		if( NeedAd)
		{
			Advertisment.OnComplete = CompleteAd;
		}
	}

	void Update ()
	{
		// Frames longer than 0.1 s are skipped until such frames add up to 10 s; lagTime is never
		// reset, so after that slow frames are processed too.
		if (Time.unscaledDeltaTime > 0.1f)
		{
			lagTime += Time.unscaledDeltaTime;
			if (lagTime < 10)
			{
				return;
			}
		}

		if (CurrentLoader != null)
			waitingTimer += Time.unscaledDeltaTime;
		// 6 s after a load starts the ad counts as shown, so a missing ad callback cannot block
		// loading.
		if (waitingTimer > 6)
		{
			AdShown = true;
		}

		if (loadLevelTimer > 0)
		{
			// CompleteAd sets this to 1, so the ad counts as shown one second after it reports
			// completion.
			loadLevelTimer -= Time.unscaledDeltaTime;
			if (loadLevelTimer <= 0)
			{
				AdShown = true;
			}
		}

		if (ShowLoadingScreen)
		{
			if (CurrentLoader != null)
			{
				if( Phase < 1 )
				{
					Phase += Time.unscaledDeltaTime;
					if( Phase >= 1 )
					{
						Phase = 1;

						if( NeedAd)
						{
							Advertisment.ShowAd();
						}
					}
				}

				if( Phase == 1)
				{
					if (!NeedAd || AdShown)
					{
						CurrentLoader.allowSceneActivation = true;
					}
				}
			}
			else
			{
				if( Phase > 0 )
				{
					Phase -= Time.unscaledDeltaTime;
					if( Phase <= 0 )
					{
						Phase = 0;

						IngameMenu.Paused = false;
						Time.timeScale = 1;

						LoadingScreen.gameObject.SetActive(false);
					}
				}
			}

			// The background fades over the first half of Phase and the loader over the second
			// half: at Phase 0.75 the background is opaque and the loader is at alpha 0.5.
			float phase1 = Mathf.Clamp( Phase * 2f, 0, 1 );
			float phase2 = Mathf.Clamp( (Phase - 0.5f) * 2f, 0, 1 );

			Background.sharedMaterial.SetColor("_Color", new Color(0, 0, 0, phase1));
			Background.enabled = phase1 > 0;
			Loader.sharedMaterial.SetColor("_Color", new Color(1, 1, 1, phase2));
			Loader.enabled = phase2 > 0;
		}
	}
}
