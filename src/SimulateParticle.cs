using UnityEngine;

public class SimulateParticle : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Advances particles only while the game is paused, since normal time already runs them.
		if (Time.timeScale == 0f)
		{
			particleSystem.Simulate(Time.unscaledDeltaTime, true, false);
		}
	}
}
