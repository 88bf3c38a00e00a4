/*
 * Drags its Slider's value with the mouse. Selecting stores the offset between thumb and pointer
 * so the thumb does not jump. While selected, each frame converts the pointer's x back into a
 * value until the left button is released.
 */
using UnityEngine;

public class SliderThumb : MonoBehaviour
{

	public Slider Slider;
	
	public bool Selected
	{
		set
		{
			if (value )
			{
				Vector3 pos = GUICamera.ScreenToWorldPoint(Input.mousePosition);
				Vector3 SliderPos = pos - Slider.transform.position;
				dragOffset = transform.localPosition - SliderPos;
			}
			
			_Selected = value;
		}
	}
	
	protected bool _Selected = false;
	
	protected Camera GUICamera;
	
	// Use this for initialization
	void Start () {
		Transform parent = transform;
		
		// The search starts at the parent and takes the first ancestor with a camera.
		while ((parent = parent.parent) != null)
		{
			if (parent.camera != null)
			{
				GUICamera = parent.camera;
				break;
			}
		}
	}
	
	protected Vector3 dragOffset = Vector3.zero;
	
	// Update is called once per frame
	void Update () {
		if (_Selected)
		{
			Vector3 pos = GUICamera.ScreenToWorldPoint(Input.mousePosition);
			Vector3 SliderPos = pos - Slider.transform.position + dragOffset;
			
			Slider.Value = Slider.MinValue + (SliderPos.x - Slider.MinX) / (Slider.MaxX - Slider.MinX) * (Slider.MaxValue - Slider.MinValue);
			
			if (Input.GetMouseButtonUp(0))
			{
				Selected = false;
			}
		}
	}
}
