/*
 * Shows a trophy banner with the current level number. Start registers the static Instance and
 * hides the object. Show slides it up and fades the sun in over 0.5 seconds, and after 2 unscaled
 * seconds Update slides it back, deactivating it once the value drops below 0.1.
 */
using UnityEngine;

public class TrophyDisplay : MonoBehaviour
{
	public Transform Sun;
	public Material SunMaterial;
	
	public BitmapText Number;
	
	protected Interpolator ShowInterpolator;
	
	// Use this for initialization
	void Start () {
		Instance = this;
		ShowInterpolator = new Interpolator(Transition.EXPO_EASEOUT);
		ShowInterpolator.OnUpdate = UpdatePosition;
		
		gameObject.SetActive(false);
	}
	
	void UpdatePosition(float value)
	{
		transform.localPosition = new Vector3(0f, -23.8f + 14.6f * value, 29.6f);
		
		SunMaterial.SetColor("_Color", new Color(1f, 1f, 1f, value));
		
		if (value < 0.1f)
			gameObject.SetActive(false);
	}
	
	public static TrophyDisplay Instance;
	
	protected float time = 0f;
	protected bool shown = false;
	
	public void Show()
	{
		string ToDraw = MainGame.Instance.LevelNum + string.Empty;
		// Single digits get a leading zero, so level 7 shows as 07.
		if (ToDraw.Length == 1)
		{
			ToDraw = "0" + ToDraw;
		}
		Number.Text = ToDraw;
		
		ShowInterpolator.To(1f, 0.5f);
		shown = true;
		time = 0f;
		gameObject.SetActive(true);
	}
	
	protected float rotation = 0f;
	
	// Update is called once per frame
	void Update () {
		
		rotation += Time.unscaledDeltaTime * 40f;
		Sun.transform.localRotation = Quaternion.AngleAxis(rotation, new Vector3(0f, 0f, 1f));
		
		if (shown)
		{
			time += Time.unscaledDeltaTime;
			
			if (time > 2f)
			{
				ShowInterpolator.To(0f, 0.5f);
				shown = false;
			}
		}
	}
}
