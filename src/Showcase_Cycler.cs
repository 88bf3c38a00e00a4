/*
 * Drives a bus showcase viewer. Only the selected bus sits at the origin, and the arrow keys cycle
 * the selection with wraparound, parking the previous bus at y = -20. A mouse drag orbits the
 * camera around the origin at a clamped height, and a light circles and bobs above the buses.
 */
using UnityEngine;

public class Showcase_Cycler : MonoBehaviour {

	public Camera MovingCamera;
	public GameObject[] Busses;
	public Light light;

	protected int currentBus;

	protected float lightRotation;

	protected bool mouseDown;
	protected Vector2 startMouse;

	protected float cameraX;
	protected float cameraY;

	// Use this for initialization
	void Start () {
		// Only the first bus is placed here, since currentBus starts at 0.
		Busses[0].transform.position = Vector3.zero;
	}

	protected GUIStyle labelStyle;
	void OnGUI()
	{
		if(labelStyle == null)
		{
			labelStyle = new GUIStyle(GUI.skin.label);
			labelStyle.fontSize = 16;
		}
		GUI.Label(new Rect(10,10,400,30), "Press left or right arrow key to circle through busses.", labelStyle);

		GUI.Label(new Rect(10,40,400,30), "Click and drag mouse to rotate camera.", labelStyle);
	}

	void Update () {
		if(Input.GetMouseButton(0))
		{
			if(!mouseDown)
			{
				// On the first frame of a press, the start point is reset so the delta is zero and
				// the camera does not jump.
				startMouse = Input.mousePosition;
			}
			Vector2 delta = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - startMouse;
			cameraX += delta.x;
			// Horizontal pixels turn into orbit degrees one to one. Vertical movement is scaled by
			// 0.1 and then clamped to -4 to 12, added to a base height of 5.
			cameraY += delta.y * 0.1f;
			startMouse = Input.mousePosition;
			mouseDown = true;
		}
		else
		{
			mouseDown = false;
		}
		if(cameraY > 12)
		{
			cameraY = 12;
		}
		if(cameraY < -4)
		{
			cameraY = -4;
		}
		// Orbits at a horizontal offset of (20, 0, 20), about 28.3 units, and always looks at (0,
		// 5, 0).
		MovingCamera.transform.position = new Vector3(0,5 + cameraY,0) + Quaternion.AngleAxis(cameraX, new Vector3(0,1,0)) * (new Vector3(20,0,20));
		MovingCamera.transform.rotation = Quaternion.LookRotation(new Vector3(0,5,0) - MovingCamera.transform.position);

		if(Input.GetKeyDown(KeyCode.LeftArrow))
		{
			Busses[currentBus].transform.position = new Vector3(0,-20,0);
			if(currentBus == 0)
			{
				currentBus = Busses.Length - 1;
			}
			else
			{
				currentBus--;
			}
			Busses[currentBus].transform.position = Vector3.zero;
		}
		if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			Busses[currentBus].transform.position = new Vector3(0,-20,0);
			if(currentBus == Busses.Length - 1)
			{
				currentBus = 0;
			}
			else
			{
				currentBus++;
			}
			Busses[currentBus].transform.position = Vector3.zero;
		}

		Quaternion rotation = Quaternion.AngleAxis(lightRotation, new Vector3(0,1,0));

		// The light circles at offset (15, 0, 15), with a height of 10 ± 4 that follows
		// cos(lightRotation / 40). lightRotation grows by 50 degrees per second.
		light.transform.position = new Vector3(0,10 + Mathf.Cos(lightRotation/40.0f)*4.0f,0) + (rotation) * ((new Vector3(15,0,15)));

		lightRotation += Time.deltaTime * 50;
	}
}
