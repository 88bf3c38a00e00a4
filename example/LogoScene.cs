// The Logo scene: the splash light with TortaVexLogo, a camera and the level loader with its loading screen.
using UnityEngine;

public static class LogoScene
{
	public static void Build()
	{
		Assets.Make("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
		Assets.Make("Light", null, 0, 0, -2).AddComponent<Light>().gameObject.AddComponent<TortaVexLogo>();
		Assets.Loader();
	}
}
