/*
 * Runs one level. It counts down time, tracks health, speed, distance and jumps, and decides the
 * outcome. SetPlayer must supply the vehicle before the first unpaused Update, because Update
 * reads its wheel colliders every frame. Stopping slowly inside the goal zone for a quarter second
 * scores stars and money, saves progress and shows the end screen. Running out of time or health
 * shows a zero result. EndGame records achievement totals, and Update then waits for the medal
 * display before invoking the stored callback.
 */
using UnityEngine;

public class MainGame : MonoBehaviour
{
	public float Health = 100;

	public float TimeLeft = 60;


	public int LevelNum = 0;
	public int Highscore = 0;
	public int Speed = 0;
	public BitmapText SpeedText;
	public BitmapText TimeText;
	public BitmapText HealthText;
	public BitmapText SpeedUnitText;
	public static MainGame Instance;

	public int SpeedConversionNum = 0;

	/// <summary>
	/// Multipliers from metres per second to km/h (index 0) and to mph (index 1), chosen through
	/// SpeedConversionNum.
	/// </summary>
	public static float[] SpeedConversion = { 3.6f, 2.2369363f };

	/// <summary>
	/// Static so Dollar pickups can add to it; Start resets it for each level.
	/// </summary>
	public static int CollectedMoney = 0;

	protected string[] SpeedLabels = { "km/h", "mph" };

	protected Bus Player;

	protected float Miles = 0;

	protected GoalZone goalZone;
	protected IngameMenu menu;

	protected float startTime;

	protected float FinishTimer;

	protected float JumpTimer = 0;

	protected int Jumps = 0;

	protected bool Jumped = true;

	public delegate void Complete();

	public Complete OnComplete;

	protected bool ending = false;

	protected Medal medal;

	// Use this for initialization
	void Start ()
	{
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.orientation = ScreenOrientation.LandscapeLeft;

		CollectedMoney = 0;
		Instance = this;
		LanguageTable.GetText("ReverseParking");

		SpeedConversionNum = LanguageTable.CurrentLanguage == "german" ? 0 : 1;

		level = LevelData.Levels[LevelNum - 1];

		// The extra 0.1 s keeps the full time on the display for the first frames: 60.1 shows as
		// 60 rather than dropping to 59 after one frame.
		TimeLeft = level.Time + 0.1f;
		startTime = TimeLeft;
	}

	public void SetPlayer(Bus player)
	{
		Player = player;
	}

	public Tracking.LevelData GetLevelData()
	{
		Tracking.LevelData data = new Tracking.LevelData();

		data.LevelNum = LevelNum;
		data.AvailableTime = (int)startTime;
		data.TimeLimit = (int)(startTime * level.TimePercentage);

		data.TimeNeeded = (int)startTime - (int)TimeLeft;

		data.DamageLimit = (int)(level.DamagePercentage * 100);
		data.DamageTaken = (int)(100 - Health);

		int stars;

		if (TimeLeft > 0 && Health > 0)
		{
			// One base star, plus one for health at or above the damage threshold, plus one for
			// time strictly above the time threshold; 0 if time or health ran out.
			stars = ((Health / 100f) >= level.DamagePercentage ? 1 : 0) + ((TimeLeft / startTime) > level.TimePercentage ? 1 : 0) + 1;
		}else
		{
			stars = 0;
		}

		data.Stars = stars;
		data.Dollars = money;

		data.Bus = CarSwitcher.Instance.BusNum;
		data.BusColor = CarSwitcher.Instance.Color;

		return data;
	}

	public void EndGame(Complete c)
	{
		OnComplete = c;

		AchievementTracker.AddMiles (Miles);
		AchievementTracker.AddJumps (Jumps);
		AchievementTracker.AddDamage (100 - (int)Health);

		AchievementTracker.Save ();

		medal = FindObjectOfType<Medal>();

		medal.CanShow = true;

		ending = true;
	}

	protected int money;

	protected Level level;

	// Update is called once per frame
	void Update ()
	{
		if (menu == null)
		{
			menu = IngameMenu.Instance;
		}

		if (goalZone == null)
		{
			goalZone = GoalZone.Instance;
		}

		if (ending)
		{
			// The callback fires once no medals are queued and the medal is ready; clearing it
			// afterwards makes it fire only once.
			if (Medal.waiting.Count == 0 && medal.Ready)
			{
				if (OnComplete != null)
				{
					OnComplete();
					OnComplete = null;
				}
			}
		}

		if( !IngameMenu.Paused)
		{
			float healthPercentage = Health / 100;
			float timePercentage = TimeLeft / startTime;

			if (healthPercentage < level.DamagePercentage)
			{
				IngameMenu.Instance.HealthStar.enabled = false;
			}

			if (timePercentage < level.TimePercentage)
			{
				IngameMenu.Instance.TimeStar.enabled = false;
			}
			
			WheelCollider fr = Player.FrontRightWheelCollider.GetComponent<WheelCollider> ();
			WheelCollider fl = Player.FrontLeftWheelCollider.GetComponent<WheelCollider> ();
			WheelCollider rr = Player.RearRightWheelCollider.GetComponent<WheelCollider> ();
			WheelCollider rl = Player.RearLeftWheelCollider.GetComponent<WheelCollider> ();
			
			// A jump counts once all four wheels have been off the ground for 0.25 s, and Jumped
			// blocks further counts until any wheel touches down. Jumped starts true, so being
			// airborne at the start does not count.
			if (!fr.isGrounded && !fl.isGrounded && !rr.isGrounded && !rl.isGrounded) {
				JumpTimer += Time.deltaTime;
				if (JumpTimer >= 0.25f && !Jumped) {
					Jumps++;
					Jumped = true;
				}
			}
			
			if( Jumped || JumpTimer > 0){
				if (fr.isGrounded || fl.isGrounded || rr.isGrounded || rl.isGrounded) {
					JumpTimer = 0;
					Jumped = false;
				}
			}
			
			

			// Front-wheel rpm / 60 gives revolutions per second, and multiplying by the
			// circumference gives m/s. For example, 300 rpm at radius 0.5 is 5 · 3.14 ≈ 15.7 m/s,
			// shown as 56 km/h.
			float speed = (fl.rpm + fr.rpm) / 2.0f / 60.0f * (((fl.radius + fr.radius) / 2) * 2f * Mathf.PI);
			
			// m/s times 2.2369 gives mph, and dividing by 3600 gives miles per second, so Miles
			// accumulates distance in miles.
			Miles += Mathf.Abs(speed) * SpeedConversion[1] / 3600f * Time.deltaTime;
			
			Speed = (int)(speed * SpeedConversion[SpeedConversionNum]);
			
			if (Speed < 0)
			{
				Speed = -Speed;
			}
			
			SpeedUnitText.Text = SpeedLabels [SpeedConversionNum];
			SpeedText.Text = "" + Speed;

			TimeText.Text = ParseTime( (int) TimeLeft );

			HealthText.Text = "" + (int)Health;

			TimeLeft -= Time.deltaTime;

			if( TimeLeft < 0)
			{
				menu.ShowEndscreen(0, 0, 0);

				EndGame( null );
				TimeLeft = 0;
			}

			if( Health <= 0)
			{
				Health = 0;

				EndGame(null);

				menu.ShowEndscreen(0, 0, 0);
			}
			// Speed is the displayed whole number in the chosen unit, so the threshold means under
			// 4 km/h or under 4 mph depending on the language.
			if (goalZone.IsInside () && Speed < 4)
			{
				FinishTimer += Time.deltaTime;


				if( FinishTimer > 0.25f)
				{
					int stars = 1;
					
					if (healthPercentage >= level.DamagePercentage)
					{
						stars++;
					}
					
					if (timePercentage >= level.TimePercentage)
					{
						stars++;
					}



					float healthMultiplicator = healthPercentage - level.DamagePercentage;
					float timeMultiplicator = timePercentage - level.TimePercentage;

					if (healthMultiplicator < 0)
					{
						healthMultiplicator = 0;
					}

					if (timeMultiplicator < 0)
					{
						timeMultiplicator = 0;
					}

					// Each margin becomes a fraction from 0 to 1 of the room above its threshold:
					// with DamagePercentage 0.8 and 90 health, (0.9 − 0.8) / 0.2 = 0.5.
					healthMultiplicator /= 1 - level.DamagePercentage;
					timeMultiplicator /= 1 - level.TimePercentage;

					if (stars > PlayerData.GetLevelStars(LevelNum))
					{
						PlayerData.SetLevelStars(LevelNum, stars);
					}

					// Example with multiplier 10, bonuses 0.5 and 0, and 200 collected: 1250 + 0 +
					// 250 + 200 = 1700.
					float money = healthMultiplicator * level.MoneyMultiplicator * 250 + timeMultiplicator * level.MoneyMultiplicator * 250 + 250 + CollectedMoney;

					this.money = (int)money;

					EndGame( null );

					int timeNeeded = (int)(startTime - TimeLeft);

					if( PlayerData.GetLevelTime(LevelNum) == 0 || timeNeeded < PlayerData.GetLevelTime(LevelNum) )
					{
						PlayerData.SetLevelTime(LevelNum, timeNeeded);
					}

					PlayerData.AddMoney((int)money);
					AchievementTracker.AddMoney((int)money);
					PlayerData.Save();

					AchievementTracker.FinishLevel(Health == 100, 1 - timePercentage);
					AchievementTracker.Save();

					menu.ShowEndscreen(stars, (int)(startTime - TimeLeft), (int)money);
				}
			}else
			{
				FinishTimer = 0;
			}
		}
	}

	/// <summary>
	/// Formats whole seconds as mm:ss, so 125 becomes 02:05; minutes above 99 print with more
	/// digits.
	/// </summary>
	protected string ParseTime(int time)
	{
		int minutes = Mathf.FloorToInt (time / 60);
		int seconds = time - minutes * 60;

		string minuteText = "" + minutes;
		string secondText = "" + seconds;

		if (minuteText.Length == 1) {
			minuteText = "0" + minuteText;
		}

		if (secondText.Length == 1) {
			secondText = "0" + secondText;
		}



		return minuteText + ":" + secondText;
	}


}
