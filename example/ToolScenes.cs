public static class ShowcaseScene
{
	public static void Build()
	{
	}
}

public static class TestTrackScene
{
	public static void Build()
	{
	}
}

public static class EditorScene
{
	public static void Build()
	{
	}
}
