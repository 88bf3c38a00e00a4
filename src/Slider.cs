/*
 * A horizontal slider whose Value is clamped to MinValue..MaxValue, reported through
 * OnValueChanged and shown by placing its first child thumb along MinX..MaxX.
 */
using UnityEngine;

public class Slider : MonoBehaviour
{
	
	public delegate void ValueChanged(float value);
	
	public float MinX;
	public float MaxX = 11.68f;
	
	public float MinValue = 0f;
	public float MaxValue;
	
	[SerializeField]
	protected float _Value;
	
	public ValueChanged OnValueChanged;
	
	public float Value
	{
		get
		{
			return _Value;
		}
		set
		{
			_Value = value;
			
			if (_Value < MinValue)
				_Value = MinValue;
			if (_Value > MaxValue)
				_Value = MaxValue;
			
			if (OnValueChanged != null)
			{
				OnValueChanged(_Value);
			}
			
			UpdateThumb();
		}
	}
	
	protected SliderThumb thumb;
	
	// Use this for initialization
	void Start () {
		thumb = transform.GetChild(0).GetComponent<SliderThumb>();
		thumb.Slider = this;
		
		UpdateThumb();
	}
	
	public void UpdateThumb()
	{
		if (thumb != null)
		{
			// Linear mapping, which needs MaxValue to differ from MinValue: with MinX 0, MaxX
			// 11.68, range 0..100 and value 50, the thumb sits at x 5.84.
			thumb.transform.localPosition = new Vector3(MinX + (_Value - MinValue) / (MaxValue - MinValue) * (MaxX - MinX), thumb.transform.localPosition.y, thumb.transform.localPosition.z);
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
