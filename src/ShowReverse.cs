/*
 * Sets IngameMenu's reverse indicator while a collider parented under CollidersBody is inside this
 * sphere trigger, but only if the sibling GoalBox zone is marked reverse; otherwise Start disables
 * the sphere collider.
 */
using UnityEngine;

public class ShowReverse : MonoBehaviour {

	protected bool IsReverse = false;

	// Use this for initialization
	void Start () {
		IsReverse = transform.parent.FindChild( "GoalBox").GetComponent<GoalZone>().IsReverse;

		if(! IsReverse)
		{
			GetComponent<SphereCollider>().enabled = false;
		}
	}

	void OnTriggerEnter(Collider c)
	{
		if (c.transform.parent != null && c.transform.parent.name == "CollidersBody" && IsReverse)
		{
			IngameMenu.Instance.ShowReverse = true;
		}
	}

	void OnTriggerExit(Collider c)
	{
		if (c.transform.parent != null && c.transform.parent.name == "CollidersBody" && IsReverse)
		{
			IngameMenu.Instance.ShowReverse = false;
		}
	}
}
