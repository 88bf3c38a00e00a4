public static class LevelScene
{
	public static void Build(int levelNum)
	{
	}
}
