using UnityEngine;

/// <summary>
/// Orbit camera of a level: stays behind and above its target, turned by the mapped camera inputs.
/// </summary>
public class CameraRotateAround : MonoBehaviour {

	public Transform around;

	public float Distance = 12;
	public float Height = 5;
	public float TurnSpeed = 90;

	protected float angle;

	void LateUpdate () {
		if (around == null) return;
		if (Bus.layer != null) {
			angle += (Bus.layer.GetInputValue("RotateCameraRight") - Bus.layer.GetInputValue("RotateCameraLeft")) * TurnSpeed * Time.deltaTime;
		}
		Vector3 back = Quaternion.AngleAxis(angle, new Vector3(0, 1, 0)) * (around.rotation * new Vector3(0, 0, -Distance));
		transform.position = around.position + back + new Vector3(0, Height, 0);
		transform.rotation = Quaternion.LookRotation(around.position - transform.position);
	}
}
