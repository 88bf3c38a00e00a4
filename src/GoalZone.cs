/*
 * Tracks which wheel pivots of the vehicle are inside this trigger box and judges whether the
 * vehicle counts as parked. The test needs exactly four pivots in the trigger, every rear one
 * inside a rectangle computed once in Start, and no front one (name containing "_F") inside it.
 * Start also publishes the instance through a static field that MainGame reads, so IsInside relies
 * on Start having run first.
 */
using UnityEngine;
using System.Collections.Generic;

public class GoalZone : MonoBehaviour
{

	/// <summary>
	/// Enter adds a colliders' transform whose name starts with Pivot and exit removes it, so the
	/// count reflects the wheels touching the trigger right now.
	/// </summary>
	protected List<Transform> Wheels = new List<Transform>();

	private Bounds RearBounds;
	private Rect RearRect;

	public static GoalZone Instance;

	public bool IsReverse;

	void OnTriggerEnter (Collider c)
	{
		if (c.name.StartsWith ("Pivot"))
		{
			Wheels.Add(c.transform);
		}
	}

	void OnTriggerExit (Collider c)
	{
		if (c.name.StartsWith ("Pivot"))
		{
			Wheels.Remove (c.transform);
		}
	}

	public bool IsInside()
	{
		if (Wheels.Count == 4)
		{
			bool rearInside = true;
			bool frontOutside = true;


			foreach (Transform t in Wheels)
			{
				Vector2 position = new Vector2(t.position.x, t.position.z);

				if (t.name.Contains("_F"))
				{
					if (RearRect.Contains (position))
					{
						frontOutside = false;
					}
				} else
				{
					if (!RearRect.Contains ( position))
					{
						rearInside = false;
					}
				}
			}

			if (rearInside && frontOutside)
			{
				return true;
			}
		}

		return false;
	}

	void Update ()
	{
	}

	void Start ()
	{
		Instance = this;
		Vector3 colliderSize = ((BoxCollider)collider).size / 2f;

		// The rectangle is the XZ footprint of a box shifted along the local X axis and rotated; a
		// rotation that flips an axis leaves a negative size, which the two checks below turn back
		// into a positive size with a shifted origin.
		RearBounds = new Bounds (transform.position + transform.rotation * new Vector3 (colliderSize.x / 2f + 2.5f, 0, 0) + new Vector3(0, colliderSize.y, 0), transform.rotation * new Vector3 (colliderSize.x + 5, 0, colliderSize.z * 2 + 5) + new Vector3 (0, colliderSize.y * 22, 0));

		RearRect = new Rect (RearBounds.min.x, RearBounds.min.z, RearBounds.size.x, RearBounds.size.z);

		if (RearRect.size.x < 0)
		{
			RearRect.position = new Vector2(RearRect.position.x + RearRect.size.x, RearRect.position.y);
			RearRect.size = new Vector2(-RearRect.size.x, RearRect.size.y);
		}

		if (RearRect.size.y < 0)
		{
			RearRect.position = new Vector2(RearRect.position.x, RearRect.position.y + RearRect.size.y);
			RearRect.size = new Vector2(RearRect.size.x, -RearRect.size.y);
		}
	}
}
