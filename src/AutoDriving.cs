/*
 * Moves an object in a straight line from where it starts, at a fixed speed, and wraps it back to
 * the start after Distance units. It also spins up to four child wheels to match. Start records
 * the start position and forward direction once and turns any WaitTime into a head start along the
 * path. Update then counts down WaitTime or advances the object. Touching a collider whose parent
 * is named "CollidersBody" or "Colliders" hands the object to physics and sets dead, after which
 * Update no longer moves it.
 */
using UnityEngine;

public class AutoDriving : MonoBehaviour {
	
	public float Speed = 25;
	public float Distance = 400;
	public float WaitTime;
	protected Vector3 StartPosition;
	protected Vector3 Forward;
	protected float DistanceTravelled;
	protected Transform[] Wheels; 
	protected float Rotation;
	protected bool dead;
	
	private void Start()
	{
		// Slots fill in child order with the first four children whose names begin with "Wheel";
		// later matches are ignored.
		this.Wheels= new Transform[4]; 
		int wheelsFound = 0;
		for (int i = 0; i < this.transform.childCount; i++)
		{
			Transform child = this.transform.GetChild(i);
			if (child.name.StartsWith("Wheel"))
			{
				this.Wheels[wheelsFound] = child;
				wheelsFound++;
				if (wheelsFound == 4)
					break;
			}
		}
		// Example: WaitTime 2 at Speed 25 starts the object 50 units along its path; zeroing
		// WaitTime then keeps Update from also pausing, unless WaitTime is set again later.
		this.DistanceTravelled += this.WaitTime * this.Speed;
		this.WaitTime = 0;
		// Update rebuilds the position from these two values each frame, so the path is fixed at
		// Start even if the transform is turned later.
		this.StartPosition = this.transform.position;
		this.Forward = this.transform.forward;
	}
		
	/// <summary>
	/// The same check runs on enter, stay and exit so that any contact event can trigger the
	/// switch; dead makes it happen once.
	/// </summary>
	private void OnCollisionExit(Collision c) {
		
		if (!this.dead && c.collider.transform.parent != null) {
			if (c.collider.transform.parent.name == "CollidersBody" ||
			    c.collider.transform.parent.name == "Colliders") {
				// With kinematic mode off and gravity on, the rigidbody falls and tumbles,
				// carrying on at driving speed along the original forward direction.
				this.rigidbody.isKinematic = false;
				this.rigidbody.useGravity = true;
				this.rigidbody.velocity = this.Forward * this.Speed;
				this.dead = true;
				
			}
			
		}
		
	}
	
	private void OnCollisionStay(Collision c) {
		
		if (!this.dead && c.collider.transform.parent != null) {
			if (c.collider.transform.parent.name == "CollidersBody" ||
			    c.collider.transform.parent.name == "Colliders") {
				this.rigidbody.isKinematic = false;
				this.rigidbody.useGravity = true;
				this.rigidbody.velocity = this.Forward * this.Speed;
				this.dead = true;
				
			}
			
		}
		
	}
	
	private void OnCollisionEnter(Collision c) {
		
		if (!this.dead && c.collider.transform.parent != null) {
			if (c.collider.transform.parent.name == "CollidersBody" ||
			    c.collider.transform.parent.name == "Colliders") {
				this.rigidbody.isKinematic = false;
				this.rigidbody.useGravity = true;
				this.rigidbody.velocity = this.Forward * this.Speed;
				this.dead = true;
				
			}
			
		}
		
		
	}
	
	private void Update()
	{
		if (this.WaitTime > 0)
		{
			this.WaitTime -= Time.deltaTime;
			return;
		}
		if (!this.dead)
		{
			this.DistanceTravelled += Time.deltaTime * this.Speed;
			if (this.DistanceTravelled > this.Distance)
			{
				// Example: with Distance 400, a travelled distance of 402 becomes 2, so the object
				// jumps back near its start.
				this.DistanceTravelled -= this.Distance;
			}
			// Wheels turn 20 degrees per unit travelled, so at Speed 25 that is 500 degrees a
			// second, kept below 360 by the subtraction.
			this.Rotation += Time.deltaTime * this.Speed * 20;
			if (this.Rotation > 360)
			{
				this.Rotation -= 360;
			}
			// Every wheel gets the same rotation about local X, so only the first four children
			// named "Wheel" spin. Fewer than four leave empty slots, which are skipped.
			Quaternion wRotation = Quaternion.AngleAxis(this.Rotation,new Vector3(1, 0, 0));
			foreach (Transform wheel in this.Wheels)
			{
				if (wheel != null)
					wheel.localRotation = wRotation;
			}
			this.transform.position = this.StartPosition + this.Forward * this.DistanceTravelled;
		}
	}
	
}
