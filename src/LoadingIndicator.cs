using UnityEngine;

public class LoadingIndicator : MonoBehaviour {
	
	/// <summary>
	/// Static, so every indicator shares one angle and keeps it across reloads.
	/// </summary>
	public static float Rotation = 0;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Frames longer than 0.1 s are skipped so a hitch doesn't make the icon jump.
		if(Time.unscaledDeltaTime > 0.1f) return;
		// 120 degrees per second, negated to turn clockwise around z.
		Rotation += Time.unscaledDeltaTime *120;
		transform.localRotation = Quaternion.AngleAxis(-Rotation, Vector3.forward);
	}
}
