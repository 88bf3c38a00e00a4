/*
 * Slides a menu button along x between a shown position of ShowX and a hidden position of 0, using
 * an eased interpolator. It also fades an optional first child in and out as a selection
 * highlight. Start builds both interpolators, wires their callbacks and places the button at once
 * according to Visible. After that, Show and Hide animate or snap the same move interpolator. The
 * collider is enabled only when x equals ShowX, so the button can be clicked only while at rest in
 * its shown position.
 */
using UnityEngine;
using System;

public class Button : MonoBehaviour {

    protected static float ShowX = -10.18f;

    protected Interpolator MoveInterpolator;
    protected Interpolator SelectedInterpolator;
	
    public int Position;

    public delegate void Click();
    public Click OnClick;

    protected Transform selectedTransform;

    public bool Visible = true;

    protected bool FirstFrame = true;
	void Start () {

        SelectedInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
        SelectedInterpolator.OnUpdate = UpdateSelected;

	    // If GetChild(0) throws, the empty catch leaves selectedTransform null; UpdateSelected and
	    // Update both check for null before using it.
	    try {
            selectedTransform = transform.GetChild(0);
	    }catch (Exception)
        {

        }

        MoveInterpolator = new Interpolator(Transition.QUAD_EASEOUT);
        MoveInterpolator.OnUpdate = UpdatePosition;
        MoveInterpolator.OnComplete = Complete;
        if (Visible)
        {
            MoveInterpolator.Set(ShowX);
        }
        else
        {
            MoveInterpolator.Set(0);
        }
        
        
        // Starts a 0.01 second tween of the highlight to 0, so the button begins unselected.
        SelectedInterpolator.To(0, 0.01f);
        

	}

    void UpdateSelected(float value)
    {
        if (selectedTransform != null)
        {
            selectedTransform.renderer.material.SetColor("_Color", new Color(0,0,0,value));
            selectedTransform.renderer.enabled = value > 0;
        }
    }

    public void SetSelected(bool selected)
    {
        SelectedInterpolator.To(selected ? 1 : 0, 0.2f);
    }

    protected void Complete(float value)
    {
        UpdatePosition(value);
    }

    protected void UpdatePosition(float value)
    {
        transform.localPosition = new Vector3(value, transform.localPosition.y, transform.localPosition.z);
        // This is an exact float comparison, so at any x between the two ends, including
        // mid-slide, the collider stays off.
        collider.enabled = value == ShowX;
    }

    public void Hide(bool instant)
    {
        // Hide can run before Start has created MoveInterpolator; Visible is still set below, so
        // Start later places the button hidden. Show, by contrast, needs Start to have run first.
        if (MoveInterpolator != null)
        {
            if (instant)
            {
                MoveInterpolator.Set(0);
            }
            else
            {
                MoveInterpolator.To(0, 0.5f);
            }
        }

        Visible = false;
    }

    public void Show(bool instant)
    {
        if (instant)
        {
            MoveInterpolator.Set(ShowX);

        }
        else
        {
            MoveInterpolator.To(ShowX, 0.5f);
        }

        Visible = true;
    }

    void Update()
    {
        // On the first frame the highlight alpha is forced to 0 directly, whatever the
        // interpolator has done so far.
        if (FirstFrame)
        {
            if (selectedTransform != null)
            {
                selectedTransform.renderer.material.SetColor("_Color", new Color(0, 0, 0, 0));
            }
            FirstFrame = false;
        }
    }
}
