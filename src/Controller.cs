/*
 * Turns one tracked touch into a horizontal steering axis for an on-screen thumbstick. While
 * MouseDown is set, Update follows the touch whose fingerId equals Touch and measures its offset
 * from the stick center in screen pixels. That offset is converted to a distance in world units,
 * and when the touch disappears the distance decays back to zero. HorizontalAxis comes from the
 * horizontal part of that distance after a dead zone, and VerticalAxis is always zero. Nothing in
 * this class sets MouseDown to true or assigns Touch, so callers must set both.
 */
using UnityEngine;

public class Controller : MonoBehaviour {

    JALRAVEX_Sprite outer;
    JALRAVEX_Sprite inner;
    JALRAVEX_Sprite stick;

    public bool MouseDown;
    public int Touch;

    protected Vector2 pos = Vector2.zero;

    protected float radius;
    protected float pixelRadius;
    protected float distance;
    protected float angle;

	public float HorizontalAxis;
	public float VerticalAxis;

    protected float verticalDeadZone = 0.05f;
    protected float horizontalDeadZone = 0.1f;

    protected float parsedDPI = -1;

	// Use this for initialization
	void Start () {
        outer = GetComponent<JALRAVEX_Sprite>();
        inner = transform.FindChild("Thumb").GetComponent<JALRAVEX_Sprite>();
	
	}

    // Update is called once per frame
    void Update () 
    {
        if (MouseDown)
        {
            Touch mouse = new Touch();
            bool touchFound = false;

            foreach (Touch t in Input.touches)
            {
                if (t.fingerId == Touch)
                {
                    mouse = t;
                    touchFound = true;
                }
            }
            if (!touchFound)
            {
                MouseDown = false;
            }
            else
            {
                // The center and pixel radius are computed once, on the first touch frame while
                // pos is still zero. pixelRadius is the screen distance, through IngameMenu's
                // camera, from the center to a point half the outer sprite's width above it.
                if (pos == Vector2.zero)
                {
                    pos = FindObjectOfType<IngameMenu>().camera.WorldToScreenPoint(transform.position);
                    Vector3 edgePos = FindObjectOfType<IngameMenu>().camera.WorldToScreenPoint(transform.position + new Vector3(0, outer.ActualWidth/2, 0));

                    pixelRadius = Vector3.Distance((Vector2)edgePos, pos);
                    radius = outer.ActualWidth/2;
                }
                var offset = mouse.position - pos;
                var direction = (Vector3) offset.normalized;
                angle = Mathf.Atan2(direction.y, direction.x);

                distance = offset.magnitude;
                // The drag is clamped to 70% of the pixel radius, then rescaled to world units:
                // with pixelRadius 100 and radius 1, a 120 px drag becomes 70 px and then 0.7.
                if (distance > pixelRadius*0.7f)
                {
                    distance = pixelRadius*0.7f;
                }

                distance = (distance/pixelRadius)*(radius);
            }
            
        }
        else
        {
            // After release, distance shrinks at 30 units per unscaled second, so it still returns
            // to zero while timeScale is 0.
            if (distance > 0)
            {
                distance -= 30 * Time.unscaledDeltaTime;
                if (distance < 0)
                {
                    distance = 0;
                }
            }
        }
        
        // The factor 1.5 makes the clamped maximum of 0.7 radius reach 1.05, which Clamp cuts to
        // full deflection 1.
        HorizontalAxis = Mathf.Clamp(Mathf.Cos(angle)*distance/radius*1.5f, -1, 1);

        // The 0.1 dead zone is removed and the rest is rescaled to 0..1: for example, 0.55 becomes
        // (0.55 - 0.1) / 0.9 = 0.5, and anything within ±0.1 becomes 0.
        if (HorizontalAxis > horizontalDeadZone)
        {
            HorizontalAxis = (HorizontalAxis - horizontalDeadZone)/(1 - horizontalDeadZone);
        }else if (HorizontalAxis < -horizontalDeadZone)
        {
            HorizontalAxis = (HorizontalAxis + horizontalDeadZone) / (1 - horizontalDeadZone);
        }
        else
        {
            HorizontalAxis = 0;
        }
		VerticalAxis = 0;

        
        // The thumb moves only along x, by the horizontal part of the distance; y and z stay
        // fixed.
        inner.transform.localPosition = new Vector3((Mathf.Cos(angle)) * (distance), -0.22f, -2);
	    
	}
}
