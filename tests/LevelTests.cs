// The level scene driven by command scripts, and the game rules they rest on.
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class LevelTests
{
	/// <summary>
	/// Six key taps sent ahead of scripts that steer or drive with the keyboard; the tutorial
	/// asserts below show each tap answering the current mapping prompt and moving on to the next.
	/// </summary>
	const string Map = "tap LeftArrow\ntap RightArrow\ntap UpArrow\ntap DownArrow\ntap Q\ntap E\n";
	/// <summary>
	/// TutorialAndCountdownFreezeTime shows the clock still frozen 3.7 s after this click and
	/// running by 4 s, so the 5 s wait puts every following command into running play.
	/// </summary>
	const string Go = "click PauseButton\nwait 5\n";
	/// <summary>
	/// Prefs that preset the Fast achievement and its progress at 3;
	/// ParkingEarnsTheTimesParkedMedal parks without them and gets an Achievement name=Fast event,
	/// which these end-screen checks keep out.
	/// </summary>
	const string NoFast = "int Achievement_Fast 3\nfloat Progress_Fast 3\n";

	/// <summary>
	/// Puts Bus0 at z (40 by default), fires goal-box entry for all four wheel pivots and ends with
	/// wheels on 0; GoalNeedsTheFrontOutOfTheRearArea shows that z 35 with the same four entries
	/// still leaves IsInside false.
	/// </summary>
	static string Park(float z = 40)
	{
		return "move Bus0 0 0 " + z + "\ntrigger enter GoalBox Pivot_FL\ntrigger enter GoalBox Pivot_FR\ntrigger enter GoalBox Pivot_RL\ntrigger enter GoalBox Pivot_RR\nwheels on 0\n";
	}

	/// <summary>
	/// Runs the scene with optional prefs text and fails on any interpreter exception or error
	/// line, so every test built on it also checks that no script line failed.
	/// </summary>
	static string Run(string scene, string script, string prefs = null)
	{
		string o = PlayerRun.Script(scene, script, prefs);
		Assert.DoesNotContain("exception in", o);
		Assert.DoesNotContain("error:", o);
		return o;
	}

	[Fact]
	public void SelectedBusMappingTutorialAndCountdown()
	{
		// SelectedBus 1_1 in prefs makes Bus1 the bus present instead of Bus0, wearing BusGreen;
		// the shows before and after the LeftArrow tap and the later waits capture the tutorial
		// prompts and the 3, 2, 1 countdown.
		string o = Run("Level01", "wait 0.1\ncount StickSteerTutorial\nshow\ntap LeftArrow\nshow\nwait 6.4\nshow\nwait 1\nshow\nwait 1\nshow\ncount Bus0\ncount Bus1\nget Bus1/BusModel MeshRenderer.sharedMaterial\n", "string SelectedBus 1_1\n");
		Assert.Contains("StickSteerTutorial 1", o);
		// The left-steer prompt must be printed before the right-steer prompt, so one LeftArrow
		// tap moved the tutorial on by one step.
		Assert.True(o.IndexOf("gui \"Nach links lenken\"") < o.IndexOf("gui \"Nach rechts lenken\""));
		Assert.True(o.IndexOf("Countdown \"3\"") < o.IndexOf("Countdown \"2\"") && o.IndexOf("Countdown \"2\"") < o.IndexOf("Countdown \"1\""));
		Assert.Contains("Bus0 0\nBus1 1\nBus1/BusModel MeshRenderer.sharedMaterial = BusGreen (Material)", o);
	}

	[Fact]
	public void MappedKeysDriveTheBusAndTheHudShowsIt()
	{
		// UpArrow is held with the wheels spinning at 300 for 0.3 s, then gear, RPM, torque,
		// engine volume and HUD are read; wheels off then on counts a jump, and a second of
		// reversed wheels must add miles.
		string o = Run("Level01", Map + Go + "key UpArrow down\nwheels on 300\nwait 0.3\nget Bus0 Bus.Gear\nget Bus0 Bus.EngineRPM\nget Pivot_RL WheelCollider.motorTorque\nget \"Engine sound 1\" AudioSource.volume\nshow\nkey UpArrow up\nkey LeftArrow down\nwait 0.1\nget Pivot_FL WheelCollider.steerAngle\nwheels off\nwait 0.5\nwheels on 0\nwait 0.1\nget MainGame MainGame.Jumps\nwheels on -300\nwait 1\nget MainGame MainGame.Miles\n");
		Assert.Contains("Bus0 Bus.Gear = 1\nBus0 Bus.EngineRPM = 4400\nPivot_RL WheelCollider.motorTorque = 440", o);
		Assert.Contains("AudioSource.volume = 1", o);
		// With no damage taken health reads 100, and in the default language speed is given in
		// mph.
		Assert.Contains("text GUI/HUD/Health \"100\"\ntext GUI/HUD/Time \"00:58\"\ntext GUI/HUD/Speed \"35\"\ntext GUI/HUD/SpeedUnit \"mph\"", o);
		Assert.Contains("steerAngle = -20", o);
		Assert.Contains("MainGame.Jumps = 1", o);
		// Miles are parsed from the printed value; anything above 0.01 after one second at -300
		// shows reversing also adds distance.
		Assert.True(float.Parse(Regex.Match(o, "Miles = (.*)").Groups[1].Value) > 0.01f);
		// With LANGUAGE set to de the same wheel speed reads 56 km/h instead of 35 mph, matching
		// 35 × 1.609 ≈ 56. The variable is cleared in finally because tests run one at a time and
		// later ones expect the default language.
		Environment.SetEnvironmentVariable("LANGUAGE", "de");
		try { o = Run("Level01", "wheels on 300\nwait 0.1\nshow\n"); }
		finally { Environment.SetEnvironmentVariable("LANGUAGE", null); }
		Assert.Contains("Speed \"56\"\ntext GUI/HUD/SpeedUnit \"km/h\"", o);
		// With a rear wheel radius of 0.3 the Wheel_RL model sits at y 0.3, the same value as the
		// radius.
		Assert.Contains("Wheel_RL position (-1.1, 0.3, -3.0)", Run("Level01", "set Bus0 Bus.RearWheelRadius 0.3\nwheels on 0\nwait 0.1\nwhere Bus0/Wheel_RL\n"));
	}

	[Fact]
	public void ParkingEndsTheLevelAndNextLoadsLevel02()
	{
		// Parks as soon as play starts; NoFast keeps the Fast achievement out of this run, and
		// NextButton then leads through the ad to Level02.
		string o = Run("Level01", Go + Park() + "wait 6\nshow\nclick NextButton\nwait 3\n", NoFast);
		Assert.Contains("text GUI/EndScreen/Dollar \"2.6", o);
		Assert.Contains("text GUI/EndScreen/Time \"00:01\"", o);
		// NextButton makes the analytics reason successNextLevel, sent together with 3 stars, bus
		// 0, input concept 1 and level 1.
		Assert.Contains("result.stars=3; bus=0 (0); bus.inputConcept=1; level.num=1; reason=successNextLevel", o);
		Assert.Contains("ad: interstitial shown\nscene: Level02", o);
		// The saved prefs must hold 3 stars and a time of 1 for level 1, and 26 added to Money,
		// TimesParked and MoneyEarned.
		foreach (string line in new[] { "int Stars1 3", "int Time1 1", "int Money 26", "float Progress_TimesParked 1", "float Progress_MoneyEarned 26" })
			Assert.Contains(line, PlayerRun.Prefs);
	}

	[Fact]
	public void TimeOrHealthRunningOutEndsWithoutStars()
	{
		// Without Go the script waits 70 s, long enough for the countdown plus the 60 s clock to
		// run out; the end screen shows 0 dollars, no time and 1 star needed for Next, and Next
		// then neither loads Level02 nor saves Stars1.
		string o = Run("Level01", "wait 70\nwait 5\nshow\nclick NextButton\nwait 2\n");
		Assert.Contains("text GUI/EndScreen/Dollar \"0\"\ntext GUI/EndScreen/Time \"--:--\"\ntext GUI/EndScreen/NextButton/NextButtonLocked/StarsNeeded \"1\"", o);
		Assert.DoesNotContain("Level02", o);
		Assert.DoesNotContain("Stars1", PlayerRun.Prefs);
		// Setting Health to 0 ends the level as well, with no time shown and the Bad renderer
		// turned on.
		o = Run("Level01", Go + "set MainGame MainGame.Health 0\nwait 5\nshow\nget GUI/EndScreen/Bad MeshRenderer.enabled\n");
		Assert.Contains("Time \"--:--\"", o);
		Assert.Contains("Bad MeshRenderer.enabled = True", o);
	}

	[Fact]
	public void DollarTrophyAndReverseHint()
	{
		// A front wheel pivot entering Dollar adds 200 collected money, after which one Dollar is
		// counted; the trophy trigger shows number 02 and saves Trophy2.
		string o = Run("Level02", Go + "trigger enter Dollar Pivot_FL\nwait 0.6\nshow\nget MainGame MainGame.CollectedMoney\ncount Dollar\ntrigger enter Trophy Pivot_FL\nwait 0.3\nshow\ntrigger enter ReverseHint Front\nwait 0.1\nshow\n");
		Assert.Contains("text GUI/CollectedDollars \"+200$\"", o);
		Assert.Contains("CollectedMoney = 200\nDollar 1", o);
		Assert.Contains("text GUI/TrophyDisplay/Number \"02\"", o);
		// Three shows run, but the reverse-parking text may match only once, so it appears only
		// after the Front trigger, in the last show.
		Assert.Single(Regex.Matches(o, "text GUI/ReverseParking \"Reverse parking\""));
		Assert.Contains("int Trophy2 1", PlayerRun.Prefs);
	}

	[Fact]
	public void PauseMenuResumesOpensSettingsRestartsAndExits()
	{
		// Pauses after play starts, reads TimeLeft twice a second apart, resumes, then opens the
		// settings pages and restarts from the pause menu.
		string o = Run("Level01", Go + "click PauseButton\nwait 1\nget GUI IngameMenu.Paused\nget MainGame MainGame.TimeLeft\nwait 1\nget MainGame MainGame.TimeLeft\nclick PlayButton\nwait 1\nget GUI IngameMenu.Paused\nclick PauseButton\nwait 1\nclick SettingsButton\nwait 1\nclick SoundButton\nwait 1\ncount SoundSlider\nclick ControllerButton\nwait 1\ncount CheckBox2\nclick ExitButton\nwait 1\nclick RestartButton\nwait 2\nget GUI/HUD/Time BitmapText.FreeMeshes.Count\n");
		Assert.Contains("IngameMenu.Paused = True", o);
		// All TimeLeft values must be equal, so the clock does not move while the game is paused.
		Assert.Single(Regex.Matches(o, "TimeLeft = .*").Cast<Match>().Select(m => m.Value).Distinct());
		Assert.Contains("IngameMenu.Paused = False", o);
		Assert.Contains("SoundSlider 1", o);
		Assert.Contains("CheckBox2 1", o);
		// Restarting from the pause menu reports reason=restart, plays Click and reloads Level01;
		// the HUD time text must then have no meshes left in its FreeMeshes list.
		Assert.Contains("reason=restart\nsound: Click\nscene: Level01", o);
		Assert.Contains("FreeMeshes.Count = 0", o);
		o = Run("Level01", Go + "click PauseButton\nwait 1\nclick HomeButton\nwait 3\n");
		// HomeButton reports reason=toMenu, and an interstitial ad is shown before MainMenu loads.
		Assert.Contains("reason=toMenu\nad: interstitial shown\nscene: MainMenu", o);
	}

	[Fact]
	public void ParkingEarnsTheTimesParkedMedal()
	{
		// TimesParked preset at 9 makes this park the tenth, which earns the Park 10 times medal
		// shown as 1.000.
		string o = Run("Level01", Go + Park() + "wait 2\nshow\n", NoFast + "float Progress_TimesParked 9\n");
		Assert.Contains("text GUI/Medal/Title \"Accomplishment\"\ntext GUI/Medal/Description \"Park 10 times\"\ntext GUI/Medal/Money \"1.000\"", o);
		Assert.Contains("int Achievement_TimesParked 1", PlayerRun.Prefs);
		// Saved Money is 36, 10 more than the 26 a plain park saves in
		// ParkingEndsTheLevelAndNextLoadsLevel02.
		Assert.Contains("int Money 36", PlayerRun.Prefs);
		// Without NoFast a park fires the Fast achievement at level 1; feeding the prefs that run
		// saved into a second run raises it to level 2.
		Assert.Contains("analytics: Achievement name=Fast; level=1\n", Run("Level01", Go + Park() + "wait 2\n"));
		Assert.Contains("analytics: Achievement name=Fast; level=2\n", Run("Level01", Go + Park() + "wait 2\n", PlayerRun.Prefs));
	}

	[Fact]
	public void RestartGoesThroughTheLoadingScreenAndTheAd()
	{
		// After a loss RestartButton reports successRestartLevel; the loading screen is up at 0.5
		// s and still after the ad at 1.5 s, and Level01 loads only after that.
		string o = Run("Level01", Go + "set MainGame MainGame.Health 0\nwait 5\nclick RestartButton\nwait 0.5\ncount LoadingScreen\nwait 1\ncount LoadingScreen\nwait 1.5\nwait 1.5\ncount LoadingScreen\n");
		Assert.Contains("reason=successRestartLevel\nsound: Click\nLoadingScreen 1\nad: interstitial shown\nLoadingScreen 1\nscene: Level01", o);
		// Only the output before the ApplicationEnd analytics is kept; its last line must be a
		// LoadingScreen count of 0, so the screen is gone once the scene has reloaded.
		Assert.EndsWith("LoadingScreen 0\n", o.Split("analytics: ApplicationEnd")[0]);
	}

	[Fact]
	public void AnalyticsCarryLevelEndAndMedalValues()
	{
		// Health 50 and 0.2 s left let the clock run out with damage taken; Progress_Damage preset
		// at 990 makes this run fire the Damage achievement, and MenuButton gives reason
		// successToMenu.
		string o = Run("Level01", Go + "set MainGame MainGame.Health 50\nset MainGame MainGame.TimeLeft 0.2\nwait 10\nclick MenuButton\nwait 3\n", "float Progress_Damage 990\n");
		Assert.Contains("analytics: Achievement name=Damage; level=1", o);
		Assert.Contains("result.damage=50/20; result.time=60/30/60; result.dollars=0; result.stars=0; bus=0 (0); bus.inputConcept=1; level.num=1; reason=successToMenu", o);
		Assert.Contains("scene: MainMenu", o);
	}

	[Fact]
	public void SlowFramesLowerTheQualityStepByStep()
	{
		// Five frames per second for 8 s must log Increase and leave quality 1, with the medium
		// terrain material, no trees and grass kept; forcing quality 5 then gives the parked bus a
		// Low material.
		string o = Run("Level01", Go + "fps 5\nwait 8\nget QualityManager QualityManager.currentQuality\nget Ground MeshRenderer.sharedMaterials\ncount Trees\ncount Grass\nset QualityManager QualityManager.currentQuality 5\nwait 8\nget ParkedBus MeshRenderer.sharedMaterial\n");
		Assert.Contains("log: Increase\nQualityManager QualityManager.currentQuality = 1\nGround MeshRenderer.sharedMaterials = [Asphalt (Material), TerrainMedium (Material)]\nTrees 0\nGrass 1", o);
		Assert.Matches("ParkedBus MeshRenderer.sharedMaterial = Parked(Red|Blue)Low", o);
		// RenderSettings is static, so the fog start of 30 is read after the run has ended; no
		// other test runs in between to change it.
		Assert.Equal(30, RenderSettings.fogStartDistance);
	}

	[Fact]
	public void TrafficCarDrivesItsLineAndTumblesWhenHit()
	{
		// In one second the car moves 10 units along x, from -18.7 to -8.7, at the same z of 70; a
		// collision with the bus Front makes its rigidbody non-kinematic.
		string o = Run("Level01", Go + "where TrafficCar\nwait 1\nwhere TrafficCar\ncollide TrafficCar Front\nget TrafficCar Rigidbody.isKinematic\n");
		Assert.Contains("TrafficCar position (-18.7, 0.8, 70.0)", o);
		Assert.Contains("TrafficCar position (-8.7, 0.8, 70.0)", o);
		Assert.Contains("isKinematic = False", o);
		// Renaming Wheel3 to Tyre before play must raise no error, and the car still starts at
		// -18.7.
		o = Run("Level01", "set TrafficCar/Wheel3 GameObject.name Tyre\n" + Go + "where TrafficCar\n");
		Assert.Contains("TrafficCar position (-18.7, 0.8, 70.0)", o);
	}

	[Fact]
	public void StickFollowsTheFingerAndReturns()
	{
		// A finger placed on Controller and moved 60 to the right gives full axis 1 and moves
		// Thumb from x 980.0 to 982.1; after the finger lifts, both are back within 0.5 s.
		string o = Run("Level01", Go + "finger 0 Controller\nwait 0.1\nfinger 0 Controller 60 0\nwait 0.1\nget Controller Controller.HorizontalAxis\nwhere Controller/Thumb\nlift 0\nwait 0.5\nget Controller Controller.HorizontalAxis\nwhere Controller/Thumb\n");
		Assert.Contains("HorizontalAxis = 1\nController/Thumb position (982.1, -9.2, 28.0)", o);
		Assert.Contains("HorizontalAxis = 0\nController/Thumb position (980.0, -9.2, 28.0)", o);
		// InputConcept 2 in prefs leaves no Controller object in the level.
		Assert.Contains("Controller 0", Run("Level01", "wait 0.1\ncount Controller\n", "int InputConcept 2\n"));
		// With FitToCollider on, the mesh spans -3 to 3 on both axes even though Width was set to
		// 2.
		o = Run("Level01", "wait 0.1\nset Controller JALRAVEX_Sprite.Width 2\nset Controller JALRAVEX_Sprite.FitToCollider true\nwait 0.1\nget Controller MeshFilter.sharedMesh.vertices\n");
		Assert.Contains("[(-3.0, 3.0, 0.0), (3.0, 3.0, 0.0), (-3.0, -3.0, 0.0), (3.0, -3.0, 0.0)]", o);
	}

	[Fact]
	public void MoneyStarsAndBestTimeFollowMainGameRules()
	{
		// One dollar, health 90 and 20 s left before parking; 60 − 20 gives a time of 40, better
		// than the saved 50, so Time1 becomes 40, with 2 stars and Money 1074.
		string park = Go + "trigger enter Dollar Pivot_FL\nset MainGame MainGame.Health 90\nset MainGame MainGame.TimeLeft 20\n" + Park() + "wait 8\nshow\n";
		string o = Run("Level01", park, NoFast + "int Time1 50\n");
		Assert.Contains("text GUI/EndScreen/Dollar \"1.074\"", o);
		foreach (string line in new[] { "int Stars1 2", "int Money 1074", "int Time1 40" })
			Assert.Contains(line, PlayerRun.Prefs);
		// Against a saved 30 s and 3 stars, the 40 s, 2-star result must not replace either value.
		Run("Level01", park, NoFast + "int Time1 30\nint Stars1 3\n");
		Assert.Contains("int Stars1 3\nint Time1 30", PlayerRun.Prefs);
	}

	[Fact]
	public void GoalNeedsTheFrontOutOfTheRearArea()
	{
		// At z 35 all four pivots have entered yet IsInside is false; moved to z 40 it is true, so
		// the bus must stand further in.
		string o = Run("Level01", Go + Park(35) + "wait 1\nsend GoalBox IsInside\nmove Bus0 0 0 40\nsend GoalBox IsInside\n", NoFast);
		Assert.Contains("GoalBox IsInside = False\nGoalBox IsInside = True", o);
	}

	[Fact]
	public void BusShiftsToTheStrongestGearAndBrakesIntoReverse()
	{
		// After 1 s of throttle the bus is in gear 3; letting go gives 0, DownArrow while stopped
		// gives -1, and reversed wheels give 4400 RPM and -440 torque, the forward torque negated.
		string o = Run("Level01", Map + Go + "key UpArrow down\nwheels on 300\nwait 1\nget Bus0 Bus.Gear\nkey UpArrow up\nwheels on 0\nwait 0.1\nget Bus0 Bus.Gear\nkey DownArrow down\nwait 0.1\nget Bus0 Bus.Gear\nwheels on -300\nwait 0.1\nget Bus0 Bus.EngineRPM\nget Pivot_RL WheelCollider.motorTorque\n");
		Assert.Contains("Bus.Gear = 3\nBus0 Bus.Gear = 0\nBus0 Bus.Gear = -1\nBus0 Bus.EngineRPM = 4400\nPivot_RL WheelCollider.motorTorque = -440", o);
	}

	[Fact]
	public void TutorialAndCountdownFreezeTime()
	{
		// TimeLeft stays 60.083332 through the tutorial and until 3.7 s after the click, then
		// loses 0.116665 in the next 0.3 s, so the clock starts between those two times.
		string o = Run("Level01", "wait 4\nget MainGame MainGame.TimeLeft\nclick PauseButton\nwait 3.7\nget MainGame MainGame.TimeLeft\nwait 0.3\nget MainGame MainGame.TimeLeft\n");
		Assert.Equal("60.083332 60.083332 59.966667", string.Join(" ", Regex.Matches(o, "TimeLeft = (.*)").Select(m => m.Groups[1].Value)));
	}

	[Theory]
	[InlineData(999, "999")]
	[InlineData(12345, "12.345")]
	[InlineData(1234567, "1.234.567")]
	public void MoneyGroupsThousandsWithDots(int number, string text)
	{
		// AddPoints is a private instance method on both IngameMenu and EndScreen; reflection
		// calls it on a new instance of each, and both must put a dot before every group of three
		// digits, e.g. 12345 as 12.345.
		foreach (Type t in new[] { typeof(IngameMenu), typeof(EndScreen) })
			Assert.Equal(text, t.GetMethod("AddPoints", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Activator.CreateInstance(t), new object[] { number }));
	}

	[Fact]
	public void MappingSkipsAnInputAlreadyMapped()
	{
		// LeftArrow tapped twice must be mapped only once; RightArrow then answers the next prompt
		// and is logged as SteerRight _ 94.
		string o = Run("Level01", "tap LeftArrow\ntap LeftArrow\nshow\ntap RightArrow\n");
		// The second LeftArrow tap must not log a second "_ 95" line.
		Assert.Single(Regex.Matches(o, "_ 95"));
		Assert.Contains("gui \"Nach rechts lenken\"", o);
		Assert.Contains("log: SteerRight _ 94", o);
		// Joystick Button0 held together with Z is logged as SteerLeft _ 0, and RightArrow is
		// still logged next as SteerRight _ 94.
		o = Run("Level01", "axis Button0 1\nkey Z down\nwait 0.05\naxis Button0 0\nkey Z up\nwait 0.05\ntap RightArrow\n");
		Assert.Contains("log: SteerLeft _ 0\nlog: SteerRight _ 94", o);
	}
}
