/*
 * Plays a six-step frame animation on a border sprite, driven by a linear interpolator that
 * Collapse runs toward 1 and Expand toward 0, each over a quarter second. Each update maps the
 * value to a frame, and the last step hides both this renderer and the background. SetBackground
 * must be called before any animation runs.
 */
using UnityEngine;

public class ButtonSide : MonoBehaviour {

    protected Interpolator AnimationInterpolator;

    protected JALRAVEX_Sprite sprite;

    protected Transform background;

    public void SetBackground(Transform t)
    {
        background = t;
    }

	// Use this for initialization
	void Start () {
        sprite = GetComponent<JALRAVEX_Sprite>();
        AnimationInterpolator = new Interpolator(Transition.LINEAR);
        AnimationInterpolator.OnUpdate = UpdateSprite;
	}

    void UpdateSprite(float value)
    {
        // For example, value 0 gives frame 0, 0.5 gives 2.995 and so frame 2, and 1 gives 5.99 and
        // so frame 5; frames 0 to 4 are drawn and 5 means hidden.
        int frame = (int)(value * 5.99f);
        if (frame == 5)
        {
            renderer.enabled = false;
            background.renderer.enabled = false;
        }
        else
        {
            sprite.FrameName = "MainMenuBorder" + frame + ".png";
            renderer.enabled = true;
            background.renderer.enabled = true;
        }
    }

    public void Collapse()
    {
        AnimationInterpolator.To(1, 0.25f);
    }

    public void Expand()
    {
        AnimationInterpolator.To(0, 0.25f);
    }

	// Update is called once per frame
	void Update () {
	
	}
}
