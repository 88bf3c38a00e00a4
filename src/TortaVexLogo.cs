using UnityEngine;

public class TortaVexLogo : MonoBehaviour {


	public Renderer BlackOverlay;

	protected float phase = 0;

	protected bool loaded = false;

	// Use this for initialization
	void Start () {
		Time.timeScale = 1;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Light fades in over the first second to 2.5, and the main menu loads once at four
		// seconds.
		phase += Time.deltaTime;
		if (phase < 1f)
		{
			light.intensity = (phase) * 2.5f;
		}
		else
		{
			light.intensity = 2.5f;
		}

		if (phase >= 4f && !loaded)
		{
			LevelLoader.Instance.LoadMainMenu(false);
			loaded = true;
		}


	}
}
