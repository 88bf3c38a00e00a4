using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Drives every registered Interpolator once per frame with unscaled time, so animations keep
/// running while Time.timeScale is 0.
/// </summary>
public class InterpolationUpdater : MonoBehaviour {
	
	public List<Interpolator> Interpolaters = new List<Interpolator>();
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		float delta = Time.unscaledDeltaTime;
		for(int i = 0; i < Interpolaters.Count; i++) {
			// A false return means the interpolator removed itself from this list, so the index
			// steps back to avoid skipping the element that moved into this slot.
			if(!Interpolaters[i].Update(delta)) i--;
		}
	}
}
