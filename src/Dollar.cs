using UnityEngine;

[ExecuteInEditMode]
public class Dollar : MonoBehaviour {

	public int Dollars = 200;

	protected bool Collected = false;

	public bool FixToGround = true;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// In edit mode only, with FixToGround set: snaps the pickup onto whatever lies below it,
		// 0.75 units above the hit point; at runtime it never moves.
		if( Application.isPlaying || !FixToGround )
		{
			return;
		}

		RaycastHit hit = new RaycastHit();

		if (Physics.Raycast (transform.position + new Vector3(0, 1f, 0), new Vector3 (0, -1f, 0), out hit )) {
			transform.position = hit.point + new Vector3(0, 0.75f, 0);
		}
	
	}

	void OnTriggerEnter (Collider c)
	{
		// Guards against a second trigger in the same step before the object is destroyed, which
		// would pay out twice.
		if (Collected == true)
		{
			return;
		}

		Collected = true;
		IngameMenu.Instance.AddDollars (Dollars);
		collider.enabled = false;
		MainGame.CollectedMoney += Dollars;

		Destroy (gameObject);
	}
}
