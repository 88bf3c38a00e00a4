// The main menu's level pages, garage, trophies, settings, Home and Exit, and the rules they rest on.
using System.Linq;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Puts a one-second wait before every script and fails on any exception or error line, as
	/// LevelTests.Run does.
	/// </summary>
	static string Menu(string script, string prefs = null)
	{
		string o = PlayerRun.Script("MainMenu", "wait 1\n" + script, prefs);
		Assert.DoesNotContain("exception in", o);
		Assert.DoesNotContain("error:", o);
		return o;
	}

	[Fact]
	public void LevelPagesOpenTurnAndStartALevel()
	{
		// Without stars tile Level1 keeps PlayButton hidden and Level0 shows it; Right turns to
		// the next page, and a drag of 400 on that page brings the first level back to 0 before
		// Level01 is started.
		string o = Menu("click PlayButton\nwait 1\nshow\nclick LevelPanel/Level1\nwait 1\nget PlayButton Button.Visible\nclick LevelPanel/Level0\nwait 1\n"
			+ "get PlayButton Button.Visible\nclick Right\nwait 1\nshow\ndrag OtherLevelPanel/Level1 400\nwait 1\nget MenuCamera MainMenu.currentLevelStart\n"
			+ "click LevelPanel/Level0\nwait 1\nclick PlayButton\nwait 3\n");
		Assert.Contains("Levels/LevelPanel/Level0/LevelNum \"01\"", o);
		Assert.Contains("Levels/LevelPanel/Level0/Time \"--:--\"", o);
		Assert.Contains("Levels/LevelPanel/Level5/LockedText \"8\"", o);
		Assert.Contains("PlayButton Button.Visible = False\nsound: Click\nPlayButton Button.Visible = True", o);
		Assert.Contains("OtherLevelPanel/Level5/LevelNum \"12\"", o);
		Assert.Contains("currentLevelStart = 0", o);
		Assert.Contains("scene: Level01", o);
	}

	[Fact]
	public void GarageBuysPaintsAndSelects()
	{
		// With 50000 money the second bus costs 15.000 and leaves 35000 after buying, saved as
		// Bus1_0; a second colour is offered at 6.000, and Select after moving back left saves
		// SelectedBus 0_0.
		string o = Menu("click GarageButton\nwait 1\nshow\nclick GarageRight\nwait 1\nshow\nclick BuyButton\nwait 1\nclick PaintButton\nwait 1\n"
			+ "click Color(Clone)#1\nwait 1\nshow\nclick Color(Clone)#0\nwait 1\nclick GarageLeft\nwait 1\nclick SelectButton\nwait 1\n", "int Money 50000\n");
		Assert.Contains("CarStats/Weight/Text \"12t\"", o);
		Assert.Contains("Menu/Price \"15.000\"", o);
		Assert.Contains("analytics: BusBought busNumber=1; busColor=0; price=15000", o);
		Assert.Contains("Menu/Price \"6.000\"", o);
		Assert.Contains("int Bus1_0 1", PlayerRun.Prefs);
		Assert.Contains("int Money 35000", PlayerRun.Prefs);
		Assert.Contains("string SelectedBus 0_0", PlayerRun.Prefs);
	}

	[Fact]
	public void TrophiesShowEarnedLevelAndNextMedal()
	{
		// With Achievement_Jumps at 1, medal 5 shows its bronze frame and the next step, Jump 25
		// times for 2.500; medal 2 shows 1.000.
		string o = Menu("click TrophiesButton\nwait 1\nget Medal(Clone)/Icon#5 JALRAVEX_Sprite.FrameName\nclick Medal(Clone)#5\nwait 1\nshow\nclick Medal(Clone)#2\nwait 1\nshow\n",
			"int Achievement_Jumps 1\n");
		Assert.Contains("FrameName = \"Jumps_Bronze.png\"", o);
		Assert.Contains("AchievementTitle \"Jump'n'Drive\"", o);
		Assert.Contains("AchievementText \"Jump 25 times\"", o);
		Assert.Contains("AchievementMoney \"2.500\"", o);
		Assert.Contains("AchievementMoney \"1.000\"", o);
	}

	[Fact]
	public void SettingsKeepVolumesControlsAndTilt()
	{
		// Thumb drags of -100 and -200 save volumes 0.52 and 0.04; CheckBox3 saves InputConcept 2
		// and shows Controls3 in place of Controls2, and a 60 drag saves tilt 32.5.
		string o = Menu("click SettingsButton\nwait 1\nclick SoundButton\nwait 1\ndrag SoundSlider/Thumb -100\ndrag MusicSlider/Thumb -200\n"
			+ "click ControllerButton\nwait 1\nclick CheckBox3\nwait 0.5\nget Controls3 GameObject.activeSelf\nget Controls2 GameObject.activeSelf\ndrag TiltSlider/Thumb 60\n");
		Assert.Contains("Controls3 GameObject.activeSelf = True\nControls2 GameObject.activeSelf = False", o);
		Assert.Contains("float SoundVolume 0.52", PlayerRun.Prefs);
		Assert.Contains("float MusicVolume 0.04", PlayerRun.Prefs);
		Assert.Contains("int InputConcept 2", PlayerRun.Prefs);
		Assert.Contains("float InputTilt 32.5", PlayerRun.Prefs);
	}

	[Fact]
	public void HomeClosesScreensAndExitQuits()
	{
		// HomeButton from both Garage and Settings brings the main buttons back and hides itself;
		// output ends at quit, so the count after ExitButton prints nothing.
		string o = Menu("click GarageButton\nwait 1\nclick HomeButton\nwait 1\nget PlayButton Button.Visible\nclick SettingsButton\nwait 1\nclick HomeButton\nwait 1\n"
			+ "get GarageButton Button.Visible\nget HomeButton Button.Visible\nclick ExitButton\ncount PlayButton\n");
		Assert.Contains("PlayButton Button.Visible = True\n", o);
		Assert.Contains("GarageButton Button.Visible = True\nHomeButton Button.Visible = False\n", o);
		Assert.EndsWith("analytics: ApplicationEnd performance.average=0; performance.quality=0; currentLevel=MainMenu; bus.inputConcept=1\nquit\n", o);
	}

	[Fact]
	public void PriceIsDiscountedWhenAColourIsOwnedAndNeedsTheMoney()
	{
		// With Bus1_0 owned the bus can be selected, another colour is offered at 6.000, but 5000
		// money is not enough: no BusBought event and Money stays 5000; the next bus is priced
		// 30.000.
		string o = Menu("click GarageButton\nwait 1\nclick GarageRight\nwait 1\nget SelectButton Button.Visible\nclick PaintButton\nwait 1\nclick Color(Clone)#1\nwait 1\n"
			+ "show\nclick BuyButton\nwait 1\nclick GarageRight\nwait 1\nshow\n", "int Money 5000\nint Bus1_0 1\n");
		Assert.Contains("SelectButton Button.Visible = True", o);
		Assert.Contains("Menu/Price \"6.000\"", o);
		Assert.Contains("Menu/Price \"30.000\"", o);
		Assert.DoesNotContain("BusBought", o);
		Assert.Contains("int Money 5000", PlayerRun.Prefs);
	}

	[Fact]
	public void TilesUnlockByStars()
	{
		// Stars1 3 and Time1 125 show 3 stars and a first-tile time of 02:05, as 125 s is 2 min 5
		// s; Level3 still needs 4 and stays locked while Level2 opens.
		string o = Menu("click PlayButton\nwait 1\nshow\nclick LevelPanel/Level3\nwait 1\nget PlayButton Button.Visible\nclick LevelPanel/Level2\nwait 1\nget PlayButton Button.Visible\n",
			"int Stars1 3\nint Time1 125\n");
		Assert.Contains("Levels/Stars \"3\"", o);
		Assert.Contains("Levels/LevelPanel/Level0/Time \"02:05\"", o);
		Assert.Contains("Levels/LevelPanel/Level3/LockedText \"4\"", o);
		Assert.DoesNotContain("Levels/LevelPanel/Level2/LockedText", o);
		Assert.Contains("PlayButton Button.Visible = False\nsound: Click\nPlayButton Button.Visible = True", o);
	}

	[Fact]
	public void PagesStopAtTheEnds()
	{
		// Left on the first page keeps start 0 and hides its arrow; five Right clicks and a -400
		// drag stop at start 24, where the sixth tile is level 30, and the Right arrow is hidden.
		string o = Menu("click PlayButton\nwait 1\nclick Left\nwait 0.6\nget MenuCamera MainMenu.currentLevelStart\nget Left MeshRenderer.enabled\n"
			+ string.Concat(Enumerable.Repeat("click Right\nwait 0.6\n", 5)) + "drag LevelPanel/Level1 -400\nwait 1\nget MenuCamera MainMenu.currentLevelStart\nget Right MeshRenderer.enabled\nshow\n");
		Assert.Contains("currentLevelStart = 0\nLeft MeshRenderer.enabled = False", o);
		Assert.Contains("currentLevelStart = 24\nRight MeshRenderer.enabled = False", o);
		Assert.Contains("LevelPanel/Level5/LevelNum \"30\"", o);
	}
}
