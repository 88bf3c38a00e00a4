using UnityEngine;

public class Rotate : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	protected float rotation;

	// Update is called once per frame
	void Update () {
		transform.rotation = Quaternion.AngleAxis(rotation, new Vector3(0,1,0));
		// 40 degrees per second on unscaled time, so it keeps spinning while the game is paused.
		rotation += Time.unscaledDeltaTime * 40;
	}
}
