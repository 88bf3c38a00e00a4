/*
 * Animates a button's horizontal slide and a fading selection highlight. SetStartX sets the
 * starting x, then SetToX eases localPosition.x from it to the target over 0.5 seconds.
 * SetSelected fades an optional child named Selected in or out over 0.2 seconds. The interpolators
 * are created lazily by whichever of Start, SetToX or SetSelected runs first.
 */
using UnityEngine;
using System;

public class SimpleButton : MonoBehaviour
{
	public delegate void Click();
	public delegate void ClickWithData(object data);
	
	protected Interpolator MoveInterpolator;
	
	public Click OnClick;
	public ClickWithData OnClickWithData;
	
	public object Data;
	
	public void SetStartX(float x)
	{
		StartX = x;
	}
	
	public void SetToX(float x)
	{
		ToX = x;
		
		if (MoveInterpolator == null)
		{
			MoveInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
			MoveInterpolator.OnUpdate = UpdatePosition;
			MoveInterpolator.OnComplete = Complete;
		}
		
		MoveInterpolator.value = StartX;
		MoveInterpolator.To(ToX, 0.5f);
	}
	
	protected float StartX = 0f;
	protected float ToX = 0f;
	
	protected Interpolator SelectedInterpolator;
	protected Transform selectedTransform;
	
	// Use this for initialization
	void Start ()
	{
		if (SelectedInterpolator == null)
		{
			SelectedInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
			SelectedInterpolator.OnUpdate = UpdateSelected;
			
			// If the Selected child is missing, the renderer access throws, selectedTransform
			// stays null and UpdateSelected skips the highlight from then on.
			try
			{
				selectedTransform = transform.FindChild("Selected");
				selectedTransform.renderer.enabled = false;
			}
			catch (Exception)
			{
			
			}
		}
		
		if (MoveInterpolator == null)
		{
			MoveInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
			MoveInterpolator.OnUpdate = UpdatePosition;
			MoveInterpolator.OnComplete = Complete;
		}
	}
	
	void UpdateSelected(float value)
	{
		if (selectedTransform != null)
		{
			selectedTransform.renderer.material.SetColor("_Color", new Color(0f, 0f, 0f, value));
			selectedTransform.renderer.enabled = value > 0f;
		}
	}
	
	public void SetSelected(bool selected)
	{
		if (SelectedInterpolator == null)
		{
			SelectedInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
			SelectedInterpolator.OnUpdate = UpdateSelected;
			
			try
			{
				selectedTransform = transform.FindChild("Selected");
			}
			catch (Exception)
			{
			
			}
		}
		
		SelectedInterpolator.To(selected ? 1f : 0f, 0.2f);
	}
	
	/// <summary>
	/// Completion goes through the same positioning as each update, so the value given at the end
	/// becomes the final x.
	/// </summary>
	void Complete(float value)
	{
		UpdatePosition(value);
	}
	
	void UpdatePosition(float value)
	{
		try
		{
			transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
		}
		catch (Exception)
		{
		
		}
	}
	
	protected bool FirstFrame = true;
	
	// Update is called once per frame
	void Update () {
		// On the first frame the highlight material is made fully transparent so it starts hidden.
		if (FirstFrame)
		{
			if (selectedTransform != null)
			{
				selectedTransform.renderer.material.SetColor("_Color", new Color(0f, 0f, 0f, 0f));
			}
			
			FirstFrame = false;
		}
	}
}
