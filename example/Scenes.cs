// Builds a scene by name, as Unity would load it from its scene file.
using System;

public static class Scenes
{
	public static void Build(string name)
	{
		int level;
		if (name == "Logo") LogoScene.Build();
		else if (name == "MainMenu") MainMenuScene.Build();
		else if (name.Length == 7 && name.StartsWith("Level") && int.TryParse(name.Substring(5), out level) && level >= 1 && level <= 30) LevelScene.Build(level);
		else if (name == "Showcase") ShowcaseScene.Build();
		else if (name == "TestTrack") TestTrackScene.Build();
		else if (name == "Editor") EditorScene.Build();
		else throw new ArgumentException("unknown scene " + name);
	}
}
