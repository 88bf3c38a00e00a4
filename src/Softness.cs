using UnityEngine;

public class Softness : MonoBehaviour {

	/// <summary>
	/// Only a stored value; this class reads it nowhere.
	/// </summary>
	public float DamageReduction;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
