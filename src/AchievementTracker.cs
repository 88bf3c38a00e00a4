/*
 * Keeps game-wide statistic counters in static fields, turns them into medal levels and saves
 * them. Each Add or Spend method changes a counter and then calls CheckAchievements, which hands
 * every counter's highest reached level to Medal.AddMedal. Start rebuilds the derived counts with
 * Refresh and then loads the stored counters from PlayerData. Update accumulates play time and
 * calls Save about every five seconds. The counters are static and so shared by every tracker,
 * while the save timer belongs to each instance.
 */
using UnityEngine;

public class AchievementTracker : MonoBehaviour {

	/// <summary>
	/// Names whose stored medal levels Refresh sums into Achievements; each must match a name
	/// CheckAchievements passes to Medal.AddMedal.
	/// </summary>
	protected static string[] AllAchievements = new string[]
	{
		"Achievements",
		"BussesBought",
		"Damage",
		"DamageFree",
		"Fast",
		"Jumps",
		"MilesDriven",
		"MoneyEarned",
		"MoneySaved",
		"MoneySpent",
		"Speed",
		"Star",
		"Time",
		"TimesParked",
		"Trophies"
	};
	
	/// <summary>
	/// BussesBought, Achievements and Star are rebuilt from PlayerData by Refresh, while the other
	/// counters are loaded from stored achievement data in Start.
	/// </summary>
	public static int BussesBought = 0;
	public static int Achievements = 0;
	public static float Damage = 0f;
	public static int DamageFree = 0;
	public static int Fast = 0;
	public static int Jumps = 0;
	public static float MilesDriven = 0f;
	public static int MoneyEarned = 0;
	public static int MoneySaved = 0;
	public static int MoneySpent = 0;
	public static int Speed = 0;
	public static int Star = 0;
	/// <summary>
	/// Play time in unscaled seconds, so it keeps growing while timeScale is 0; the Time thresholds
	/// 1800, 7200 and 14400 are 30 minutes, 2 hours and 4 hours.
	/// </summary>
	public static float Time = 0f;
	public static int TimesParked = 0;
	public static int Trophies = 0;
	
	public static void AddMiles(float miles)
	{
		MilesDriven += miles;
		
		CheckAchievements();
	}
	
	public static void AddJumps(int jumps)
	{
		Jumps += jumps;
		
		CheckAchievements();
	}
	
	public static void AddBus()
	{
		BussesBought++;
		
		CheckAchievements();
	}
	
	public static void AddAchievement()
	{
		Achievements++;
		
		CheckAchievements();
	}
	
	public static void AddSpeed()
	{
		Speed++;
		
		CheckAchievements();
	}
	
	/// <summary>
	/// Earned money raises both the lifetime total and the current balance, while SpendMoney lowers
	/// only the balance and raises MoneySpent.
	/// </summary>
	public static void AddMoney(int money)
	{
		MoneyEarned += money;
		MoneySaved += money;
		
		CheckAchievements();
	}
	
	public static void AddDamage(int dmg)
	{
		Damage += dmg;
		
		CheckAchievements();
		
	}
	
	public static void AddTrophy()
	{
		Trophies++;
		
		CheckAchievements();
	}
	
	public static void SpendMoney(int money)
	{
		MoneySaved -= money;
		MoneySpent += money;
		
		CheckAchievements();
	}
	
	/// <summary>
	/// The Fast tier rises by at most one step per call because of the else-if chain: with Fast at
	/// 0 and timeFactor 0.1, only Fast = 1 is set, and a later run at or below 0.3 is needed to
	/// reach 2.
	/// </summary>
	public static void FinishLevel(bool noDamage, float timeFactor)
	{
		TimesParked++;
		if (noDamage)
			DamageFree++;
		
		if (timeFactor <= 0.4f && Fast == 0)
		{
			Fast = 1;
		}
		else if (timeFactor <= 0.3f && Fast == 1)
		{
			Fast = 2;
		}
		else if (timeFactor <= 0.2f && Fast == 2)
		{
			Fast = 3;
		}
		
		Star = PlayerData.GetStars();
		
		CheckAchievements();
		
	}
	
	/// <summary>
	/// Rebuilds counts from saved player data: owned bus colors over a 10 by 10 grid of category
	/// and color, stored medal levels summed over AllAchievements, stars, and owned trophies among
	/// indices 0 to 49. It does not call CheckAchievements.
	/// </summary>
	public static void Refresh()
	{
		MoneySaved = PlayerData.GetMoney();
		
		BussesBought = 0;
		for (int Category = 0; Category < 10; Category++)
		{
			for (int BusColor = 0; BusColor < 10; BusColor++)
			{
				if (PlayerData.IsBusColorBought(Category, BusColor))
				{
					BussesBought++;
				}
			}
		}
		
		Achievements = 0;
		for (int Ach = 0; Ach < AllAchievements.Length; Ach++)
		{
			// GetMedal gives the stored level for a name, so a gold medal adds 3 here, not 1.
			Achievements += PlayerData.GetMedal(AllAchievements[Ach]);
		}
		
		Star = PlayerData.GetStars();
		
		Trophies = 0;
		for (int TrophyNum = 0; TrophyNum < 50; TrophyNum++)
		{
			if (PlayerData.GetTrophy(TrophyNum))
				Trophies++;
		}
	}
	
	/// <summary>
	/// Each category uses an if/else-if ladder so only its highest reached level is passed on;
	/// Medal.AddMedal acts only on a level above the stored one and then grants any skipped lower
	/// levels too, so this can run after every change.
	/// </summary>
	public static void CheckAchievements()
	{
		if (Achievements >= 42+2)
		{
			Medal.AddMedal("Achievements", 3);
		}
		else if (Achievements >= 20)
		{
			Medal.AddMedal("Achievements", 2);
		}
		else if (Achievements >= 10)
		{
			Medal.AddMedal("Achievements", 1);
		}
		
		//check busses
		if (BussesBought >= 22)
		{
			Medal.AddMedal("BussesBought", 3);
		}
		else if (BussesBought >= 10)
		{
			Medal.AddMedal("BussesBought", 2);
		}
		else if (BussesBought >= 5)
		{
			Medal.AddMedal("BussesBought", 1);
		}
		
		//check damage
		if (Damage >= 10000f)
		{
			Medal.AddMedal("Damage", 3);
		}
		else if (Damage >= 5000f)
		{
			Medal.AddMedal("Damage", 2);
		}
		else if (Damage >= 1000f)
		{
			Medal.AddMedal("Damage", 1);
		}
		
		//check damage free
		if (DamageFree >= 50)
		{
			Medal.AddMedal("DamageFree", 3);
		}
		else if (DamageFree >= 20)
		{
			Medal.AddMedal("DamageFree", 2);
		}
		else if (DamageFree >= 10)
		{
			Medal.AddMedal("DamageFree", 1);
		}
		
		//check fast
		if (Fast > 0)
		{
			// Fast already holds a level from 1 to 3, set in FinishLevel, so it is passed through
			// without thresholds.
			Medal.AddMedal("Fast", Fast);
		}
		
		//check jump
		if (Jumps >= 50)
		{
			Medal.AddMedal("Jumps", 3);
		}
		else if (Jumps >= 25)
		{
			Medal.AddMedal("Jumps", 2);
		}
		else if (Jumps >= 10)
		{
			Medal.AddMedal("Jumps", 1);
		}
		
		//checkmiles
		if (MilesDriven >= 50f)
		{
			Medal.AddMedal("MilesDriven", 3);
		}
		else if (MilesDriven >= 25f)
		{
			Medal.AddMedal("MilesDriven", 2);
		}
		else if (MilesDriven >= 10f)
		{
			Medal.AddMedal("MilesDriven", 1);
		}
		
		//check money earned
		if (MoneyEarned >= 1000000)
		{
			Medal.AddMedal("MoneyEarned", 3);
		}
		else if (MoneyEarned >= 500000)
		{
			Medal.AddMedal("MoneyEarned", 2);
		}
		else if (MoneyEarned >= 250000)
		{
			Medal.AddMedal("MoneyEarned", 1);
		}
		
		//check monay saved
		if (MoneySaved >= 500000)
		{
			Medal.AddMedal("MoneySaved", 3);
		}
		else if (MoneySaved >= 250000)
		{
			Medal.AddMedal("MoneySaved", 2);
		}
		else if (MoneySaved >= 100000)
		{
			Medal.AddMedal("MoneySaved", 1);
		}
		
		//check money spend
		if (MoneySpent >= 1000000)
		{
			Medal.AddMedal("MoneySpent", 3);
		}
		else if (MoneySpent >= 500000)
		{
			Medal.AddMedal("MoneySpent", 2);
		}
		else if (MoneySpent >= 250000)
		{
			Medal.AddMedal("MoneySpent", 1);
		}
		
		//check speed
		if (Speed >= 50)
		{
			Medal.AddMedal("Speed", 3);
		}
		else if (Speed >= 25)
		{
			Medal.AddMedal("Speed", 2);
		}
		else if (Speed >= 10)
		{
			Medal.AddMedal("Speed", 1);
		}
		
		//check stars
		if (Star >= 90)
		{
			Medal.AddMedal("Star", 3);
		}
		else if (Star >= 60)
		{
			Medal.AddMedal("Star", 2);
		}
		else if (Star >= 30)
		{
			Medal.AddMedal("Star", 1);
		}
		
		//check time
		if (Time >= 14400)
		{
			Medal.AddMedal("Time", 3);
		}
		else if (Time >= 7200)
		{
			Medal.AddMedal("Time", 2);
		}
		else if (Time >= 1800)
		{
			Medal.AddMedal("Time", 1);
		}
		
		//check times parked
		if (TimesParked >= 50)
		{
			Medal.AddMedal("TimesParked", 3);
		}
		else if (TimesParked >= 25)
		{
			Medal.AddMedal("TimesParked", 2);
		}
		else if (TimesParked >= 10)
		{
			Medal.AddMedal("TimesParked", 1);
		}
		
		//check trophies
		if (Trophies >= 30)
		{
			Medal.AddMedal("Trophies", 3);
		}
		else if (Trophies >= 20)
		{
			Medal.AddMedal("Trophies", 2);
		}
		else if (Trophies >= 10)
		{
			Medal.AddMedal("Trophies", 1);
		}
	}
	
	// Use this for initialization
	void Start () {
		// Refresh runs first and the stored values below then overwrite what it set; MoneySaved
		// ends up as the stored achievement value rather than PlayerData.GetMoney.
		Refresh();
		
		
		Damage = (int)PlayerData.GetAchievementData("Damage");
		DamageFree = (int)PlayerData.GetAchievementData("DamageFree");
		Fast = (int)PlayerData.GetAchievementData("Fast");
		Jumps = (int)PlayerData.GetAchievementData("Jumps");
		MilesDriven = PlayerData.GetAchievementData("MilesDriven");
		MoneyEarned = (int)PlayerData.GetAchievementData("MoneyEarned");
		MoneySaved = (int)PlayerData.GetAchievementData("MoneySaved");
		MoneySpent = (int)PlayerData.GetAchievementData("MoneySpent");
		Speed = (int)PlayerData.GetAchievementData("Speed");
		Time = PlayerData.GetAchievementData("Time");
		TimesParked = (int)PlayerData.GetAchievementData("TimesParked");
		Trophies = (int)PlayerData.GetAchievementData("Trophies");
	}
	
	/// <summary>
	/// Writes every counter, including the derived ones, then flushes PlayerData; Medal.AddMedal
	/// also calls this after each new medal.
	/// </summary>
	public static void Save()
	{
		PlayerData.SetAchievementData("Damage", Damage);
		PlayerData.SetAchievementData("DamageFree", DamageFree);
		PlayerData.SetAchievementData("Fast", Fast);
		PlayerData.SetAchievementData("Jumps", Jumps);
		PlayerData.SetAchievementData("MilesDriven", MilesDriven);
		PlayerData.SetAchievementData("MoneyEarned", MoneyEarned);
		PlayerData.SetAchievementData("MoneySaved", MoneySaved);
		PlayerData.SetAchievementData("MoneySpent", MoneySpent);
		PlayerData.SetAchievementData("Speed", Speed);
		PlayerData.SetAchievementData("Time", Time);
		PlayerData.SetAchievementData("TimesParked", TimesParked);
		PlayerData.SetAchievementData("Trophies", Trophies);
		PlayerData.SetAchievementData("Star", Star);
		PlayerData.SetAchievementData("BussesBought", BussesBought);
		PlayerData.SetAchievementData("Achievements", Achievements);
		
		PlayerData.Save();
	}
	
	protected float SaveTimer = 0f;
	
	// Update is called once per frame
	void Update () {
		// Unscaled delta keeps play time and the five-second autosave running while timeScale is
		// 0.
		Time += UnityEngine.Time.unscaledDeltaTime;
		SaveTimer += UnityEngine.Time.unscaledDeltaTime;
		
		if (SaveTimer > 5f)
		{
			Save();
			SaveTimer = 0f;
		}
	}
}
