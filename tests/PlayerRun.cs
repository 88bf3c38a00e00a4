// Test helper: runs a command script through the player's interpreter with its own PlayerPrefs file.
using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class PlayerRun
{
	public static string Prefs;

	public static string Script(string scene, string script, string prefs = null, bool edit = false)
	{
		string file = Path.GetTempFileName();
		File.WriteAllText(file, prefs ?? "");
		Environment.SetEnvironmentVariable("PLAYERPREFS", file);
		StringWriter output = new StringWriter();
		Interpreter player = new Interpreter(output);
		player.Start(scene, edit);
		player.Run(new StringReader(script));
		Prefs = File.ReadAllText(file);
		File.Delete(file);
		return output.ToString();
	}
}
