// The splash fades its light in and loads the main menu behind the loading screen.
using Xunit;

public class StartTests
{
	[Fact]
	public void LogoFadesInThenLoadsMainMenu()
	{
		// The light intensity is 1.2 at 0.5 s and 2.5 at 1.5 s; the loading screen stands at z 1
		// before MainMenu loads.
		string o = PlayerRun.Script("Logo", "wait 0.5\nget Light Light.intensity\nwait 1\nget Light Light.intensity\nwait 3\nwhere LoadingScreen\nwait 1.5\n");
		Assert.Contains("Light Light.intensity = 1.2", o);
		Assert.Contains("Light Light.intensity = 2.5", o);
		Assert.Contains("LoadingScreen position (0.0, 0.0, 1.0) rotation (0.0, 0.0, 0.0) scale (1.0, 1.0, 1.0) active True", o);
		Assert.Contains("scene: MainMenu", o);
		Assert.DoesNotContain("exception in", o);
	}

	[Fact]
	public void UnknownCommandsAndObjectsAreReported()
	{
		// An unknown command and an unknown object each give one error line, and nothing is
		// printed after quit.
		string o = PlayerRun.Script("Logo", "jump\nclick Nothing\nquit\nwait 1\n");
		Assert.Equal("scene: Logo\nerror: unknown command jump\nerror: no object Nothing\nquit\n", o.Replace("\r", ""));
	}
}
