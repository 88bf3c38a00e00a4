/*
 * Cycles through an array of fixed cameras and keeps the selected one's enabled state matching
 * showFixedCams. Start disables every fixed camera, each assigned mirror and any CamFreeView on
 * DriverFront. It also records DriverFront's local Euler angles, which getDriverViewAngles
 * returns. Next advances the selection, and Update applies the flag each frame.
 */
using UnityEngine;

public class CarCameras : MonoBehaviour {
	public	bool			showFixedCams;
	public	int				startupFixedCam;
	public	Camera[]		FixedCameras;
	public	Camera			MirrorLeft;
	public	Camera			MirrorRight;
	public	Camera			MirrorRear;
	public	Transform		CameraLookAtPoint;
	public	float			viewDistance	= 10.0f;
	public	float			viewHeight		= 3.5f;
	public	float			viewDamping		= 3.0f;
	public	float			viewMinDistance = 3.8f;
	public	float			viewMinHeight;
	public	Transform		DriverFront;
	
	private	int				m_currentFixedCam; // -1, no fixed camera selected
	private	Vector3			m_DriverViewAngles;

	public Vector3 getDriverViewAngles() {
		return m_DriverViewAngles;
	}
		
	// Use this for initialization
	void Start () {
		m_currentFixedCam = startupFixedCam;
		// A start index past the end falls back to -1, meaning nothing is selected.
		if (m_currentFixedCam >= FixedCameras.Length) {
			m_currentFixedCam = -1;
		}

		for (int i = 0; i < FixedCameras.Length; ++i) {
			FixedCameras[i].enabled = false;
		}

		if (MirrorLeft) { MirrorLeft.enabled = false; }
		if (MirrorRight) { MirrorRight.enabled = false; }
		if (MirrorRear) { MirrorRear.enabled = false; }

		if (DriverFront) {
			CamFreeView CFV = DriverFront.GetComponent<CamFreeView>();
			if (CFV) {
				CFV.enabled = false;
			}
			m_DriverViewAngles = DriverFront.localEulerAngles;
		}
	}
	
	public void Next () 
	{
		if (FixedCameras.Length == 0) {
			return;
		}
		
		if (m_currentFixedCam >= 0) {
			// Disables the current camera, then advances; stepping past the last wraps to -1, so
			// with three cameras the order runs 0, 1, 2, none, 0.
			FixedCameras[m_currentFixedCam++].enabled = false;
			
			if (m_currentFixedCam < FixedCameras.Length) {
				FixedCameras[m_currentFixedCam].enabled	= showFixedCams;
			}
			else {
				m_currentFixedCam = -1;
			}			
		}
		else {
			m_currentFixedCam = 0;
			FixedCameras[m_currentFixedCam].enabled	= showFixedCams;
		}
	}
	
	void Update () 
	{
		if (m_currentFixedCam >= 0) {
			// Only the selected camera is touched, so changing showFixedCams at runtime shows or
			// hides it on the next frame.
			if (showFixedCams && !FixedCameras[m_currentFixedCam].enabled) {
				FixedCameras[m_currentFixedCam].enabled = true;
			}
			
			if (!showFixedCams && FixedCameras[m_currentFixedCam].enabled) {
				FixedCameras[m_currentFixedCam].enabled = false;
			}
		}
	}
}
