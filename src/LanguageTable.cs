/*
 * Holds localized strings in a static nested dictionary, keyed first by language name and then by
 * text key, and GetText returns one of them. The language is picked on the first GetText call from
 * the device's system language: German maps to "german" and anything else to "english". It then
 * stays fixed for the rest of the run unless CurrentLanguage is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The class derives from MonoBehaviour, yet GetText, CurrentLanguage and Languages are static, so
/// callers need no instance in a scene.
/// </summary>
public class LanguageTable : MonoBehaviour {

	/// <summary>
	/// An empty string marks that no language has been chosen yet. Any other value must be a key of
	/// Languages, or GetText throws on its lookup.
	/// </summary>
	public static string CurrentLanguage = string.Empty;

	/// <summary>
	/// Keys take the forms Achievement.&lt;Name&gt;.Title and
	/// Achievement.&lt;Name&gt;.&lt;Tier&gt;Description, with the tiers Bronze, Silver and Gold,
	/// plus plain keys such as ReverseParking. A key added to one language must also be added to
	/// the other, since GetText has no fallback between tables. The target figures in the
	/// descriptions are literal text, so a threshold changed anywhere else leaves these strings as
	/// they are.
	/// </summary>
	public static Dictionary<string, Dictionary<string,string>> Languages = new Dictionary<string, Dictionary<string, string>>() {
		{"english", new Dictionary<string, string>() {
			{"ReverseParking","Reverse parking"}, 

			{"Achievement.Achievements.Title","Achievement hunter"},
			{"Achievement.Achievements.BronzeDescription","Get 10 achievements"},
			{"Achievement.Achievements.SilverDescription","Get 20 achievements"},
			{"Achievement.Achievements.GoldDescription","Get all achievements"},

			{"Achievement.BussesBought.Title","Bus fleet"},
			{"Achievement.BussesBought.BronzeDescription","Get 5 busses"},
			{"Achievement.BussesBought.SilverDescription","Get 10 busses"},
			{"Achievement.BussesBought.GoldDescription","Get all busses"},

			{"Achievement.Damage.Title","Riot"},
			{"Achievement.Damage.BronzeDescription","Receive a total of 1000% damage"},
			{"Achievement.Damage.SilverDescription","Receive a total of 5000% damage"},
			{"Achievement.Damage.GoldDescription","Receive a total of 10000% damage"},

			{"Achievement.DamageFree.Title","Perfect parker"},
			{"Achievement.DamageFree.BronzeDescription","Park 10 times without taking damage"},
			{"Achievement.DamageFree.SilverDescription","Park 20 times without taking damage"},
			{"Achievement.DamageFree.GoldDescription","Park 50 times without taking damage"},

			{"Achievement.Fast.Title","Speeder"},
			{"Achievement.Fast.BronzeDescription","Park in 40% of the available time"},
			{"Achievement.Fast.SilverDescription","Park in 30% of the available time"},
			{"Achievement.Fast.GoldDescription","Park in 20% of the available time"},

			{"Achievement.Jumps.Title","Jump'n'Drive"},
			{"Achievement.Jumps.BronzeDescription","Jump 10 times"},
			{"Achievement.Jumps.SilverDescription","Jump 25 times"},
			{"Achievement.Jumps.GoldDescription","Jump 50 times"},

			{"Achievement.MilesDriven.Title","Professional driver"},
			{"Achievement.MilesDriven.BronzeDescription","Drive 10 miles"},
			{"Achievement.MilesDriven.SilverDescription","Drive 25 miles"},
			{"Achievement.MilesDriven.GoldDescription","Drive 50 miles"},

			{"Achievement.MoneyEarned.Title","Higher earner"},
			{"Achievement.MoneyEarned.BronzeDescription","Earn 250.000$"},
			{"Achievement.MoneyEarned.SilverDescription","Earn 500.000$"},
			{"Achievement.MoneyEarned.GoldDescription","Earn 1.000.000$"},

			{"Achievement.MoneySaved.Title","Depositor"},
			{"Achievement.MoneySaved.BronzeDescription","Own 100.000$"},
			{"Achievement.MoneySaved.SilverDescription","Own 250.000$"},
			{"Achievement.MoneySaved.GoldDescription","Own 500.000$"},

			{"Achievement.MoneySpent.Title","Cashflow"},
			{"Achievement.MoneySpent.BronzeDescription","Spend 250.000$"},
			{"Achievement.MoneySpent.SilverDescription","Spend 500.000$"},
			{"Achievement.MoneySpent.GoldDescription","Spend 1.000.000$"},

			{"Achievement.Speed.Title","Leadfoot"},
			{"Achievement.Speed.BronzeDescription","Acclerate to max speed 10 times"},
			{"Achievement.Speed.SilverDescription","Acclerate to max speed 25 times"},
			{"Achievement.Speed.GoldDescription","Acclerate to max speed 50 times"},

			{"Achievement.Star.Title","Star collector"},
			{"Achievement.Star.BronzeDescription","Get 30 stars"},
			{"Achievement.Star.SilverDescription","Get 60 stars"},
			{"Achievement.Star.GoldDescription","Get 90 stars"},

			{"Achievement.Time.Title","Enthusiast"},
			{"Achievement.Time.BronzeDescription","Play 30 minutes"},
			{"Achievement.Time.SilverDescription","Play 2 hours"},
			{"Achievement.Time.GoldDescription","Play 4 hours"},

			{"Achievement.TimesParked.Title","Accomplishment"},
			{"Achievement.TimesParked.BronzeDescription","Park 10 times"},
			{"Achievement.TimesParked.SilverDescription","Park 25 times"},
			{"Achievement.TimesParked.GoldDescription","Park 50 times"},

			{"Achievement.Trophies.Title","Collector"},
			{"Achievement.Trophies.BronzeDescription","Collect 10 hidden trophies"},
			{"Achievement.Trophies.SilverDescription","Collect 20 hidden trophies"},
			{"Achievement.Trophies.GoldDescription","Collect 30 hidden trophies"},

		}},
		{"german", new Dictionary<string, string>() {
			{"ReverseParking","Rückwärts parken"}, 

			{"Achievement.Achievements.Title","Achievementjäger"},
			{"Achievement.Achievements.BronzeDescription","Sammel 10 Achievements"},
			{"Achievement.Achievements.SilverDescription","Sammel 20 Achievements"},
			{"Achievement.Achievements.GoldDescription","Sammel alle Achievements"},

			{"Achievement.BussesBought.Title","Fuhrpark"},
			{"Achievement.BussesBought.BronzeDescription","Kaufe 5 Busse"},
			{"Achievement.BussesBought.SilverDescription","Kaufe 10 Busse"},
			{"Achievement.BussesBought.GoldDescription","Kaufe alle Busse"},

			{"Achievement.Damage.Title","Randale"},
			{"Achievement.Damage.BronzeDescription","Erhalte insgesamt 1000% Schaden"},
			{"Achievement.Damage.SilverDescription","Erhalte insgesamt 5000% Schaden"},
			{"Achievement.Damage.GoldDescription","Erhalte insgesamt 10000% Schaden"},
			
			{"Achievement.DamageFree.Title","Perfekter Parker"},
			{"Achievement.DamageFree.BronzeDescription","Parke 10 mal ohne Schaden zu nehmen"},
			{"Achievement.DamageFree.SilverDescription","Parke 20 mal ohne Schaden zu nehmen"},
			{"Achievement.DamageFree.GoldDescription","Parke 50 mal ohne Schaden zu nehmen"},
			
			{"Achievement.Fast.Title","Raser"},
			{"Achievement.Fast.BronzeDescription","Parke in 40% der verfügbaren Zeit"},
			{"Achievement.Fast.SilverDescription","Parke in 30% der verfügbaren Zeit"},
			{"Achievement.Fast.GoldDescription","Parke in 20% der verfügbaren Zeit"},
			
			{"Achievement.Jumps.Title","Jump'n'Drive"},
			{"Achievement.Jumps.BronzeDescription","Springe 10 mal"},
			{"Achievement.Jumps.SilverDescription","Springe 25 mal"},
			{"Achievement.Jumps.GoldDescription","Springe 50 mal"},
			
			{"Achievement.MilesDriven.Title","Professioneller Fahrer"},
			{"Achievement.MilesDriven.BronzeDescription","Fahre 10 Kilometer"},
			{"Achievement.MilesDriven.SilverDescription","Fahre 25 Kilometer"},
			{"Achievement.MilesDriven.GoldDescription","Fahre 50 Kilometer"},
			
			{"Achievement.MoneyEarned.Title","Großverdiener"},
			{"Achievement.MoneyEarned.BronzeDescription","Verdiene 250.000$"},
			{"Achievement.MoneyEarned.SilverDescription","Verdiene 500.000$"},
			{"Achievement.MoneyEarned.GoldDescription","Verdiener 1.000.000$"},
			
			{"Achievement.MoneySaved.Title","Anleger"},
			{"Achievement.MoneySaved.BronzeDescription","Spare 100.000$"},
			{"Achievement.MoneySaved.SilverDescription","Spare 250.000$"},
			{"Achievement.MoneySaved.GoldDescription","Spare 500.000$"},
			
			{"Achievement.MoneySpent.Title","Cashflow"},
			{"Achievement.MoneySpent.BronzeDescription","Gib 250.000$ aus"},
			{"Achievement.MoneySpent.SilverDescription","Gib 500.000$ aus"},
			{"Achievement.MoneySpent.GoldDescription","Gib 1.000.000$ aus"},
			
			{"Achievement.Speed.Title","Bleifuss"},
			{"Achievement.Speed.BronzeDescription","Beschleunige 10 mal auf Höchstgeschwindigkeit"},
			{"Achievement.Speed.SilverDescription","Beschleunige 25 mal auf Höchstgeschwindigkeit"},
			{"Achievement.Speed.GoldDescription","Beschleunige 50 mal auf Höchstgeschwindigkeit"},
			
			{"Achievement.Star.Title","Sternensammler"},
			{"Achievement.Star.BronzeDescription","Erhalte 30 Sterne"},
			{"Achievement.Star.SilverDescription","Erhalte 60 Sterne"},
			{"Achievement.Star.GoldDescription","Erhalte 90 Sterne"},
			
			{"Achievement.Time.Title","Liebhaber"},
			{"Achievement.Time.BronzeDescription","Spiele 30 Minuten"},
			{"Achievement.Time.SilverDescription","Spiele 2 Stunden"},
			{"Achievement.Time.GoldDescription","Spiele 4 Stunden"},
			
			{"Achievement.TimesParked.Title","Vollendung"},
			{"Achievement.TimesParked.BronzeDescription","Parke 10 mal"},
			{"Achievement.TimesParked.SilverDescription","Parke 25 mal"},
			{"Achievement.TimesParked.GoldDescription","Parke 50 mal"},
			
			{"Achievement.Trophies.Title","Sammler"},
			{"Achievement.Trophies.BronzeDescription","Sammel 10 versteckte Trophäen"},
			{"Achievement.Trophies.SilverDescription","Sammel 20 versteckte Trophäen"},
			{"Achievement.Trophies.GoldDescription","Sammel 30 versteckte Trophäen"},
			
		}},
		
	};
	
	/// <summary>
	/// Example: on a German system, GetText("Achievement.Star.Title") first sets CurrentLanguage to
	/// "german" and returns "Sternensammler".
	/// </summary>
	public static string GetText(string key) {
		
		if(CurrentLanguage == string.Empty) {
			// Only German is detected. Any other system language, including one with no table
			// here, falls back to english.
			if(Application.systemLanguage == SystemLanguage.German) CurrentLanguage = "german";
			else CurrentLanguage = "english";
		}
			
		// Both lookups use the Dictionary indexer, so an unknown language or key throws
		// KeyNotFoundException rather than returning a placeholder.
		return Languages[CurrentLanguage][key];
	}
	
	
	public List<int> a = new List<int>() {1,2,3};
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
