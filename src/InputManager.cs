/*
 * Polls a flat array of input slots every frame and can hand the index of the next strongly
 * pressed slot to a single waiting callback. Start lays the array out as NumButtons buttons, then
 * two slots per axis (negative half first, then positive half), then one slot per KeyCode enum
 * entry. An index therefore names the same input only while those counts stay unchanged.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public delegate void OnTrigger(int num);

	public int NumButtons = 10;
	public int NumAxis = 20;

	protected InputElement[] inputs;

	protected OnTrigger OnNextInput;


	public class InputElement
	{
		public string InputName;

		public bool IsKey = false;
		public KeyCode KeyCode;

		public bool IsAxis = false;
		public bool Negative = false;

		public float value;

		public void Update ()
		{
			if (IsKey)
			{
				value = Input.GetKey(KeyCode) ? 1 : 0;
			}else if (IsAxis)
			{
				value = Input.GetAxis(InputName);

				if( Negative)
				{
					value = -value;
				}

				// Input.GetAxis returns -1 to 1, so clamping negatives to 0 makes each slot report
				// only its own direction, from 0 to 1.
				if( value < 0)
				{
					value = 0;
				}
			}else
			{
				value = Input.GetButton(InputName) ? 1 : 0;
			}
		}
	}

	// Use this for initialization
	void Start ()
	{
		string[] keyNames = System.Enum.GetNames (typeof(KeyCode));
		KeyCode[] keys = (KeyCode[])System.Enum.GetValues (typeof(KeyCode));

		// With the defaults 10 and 20, indices 0 to 9 are Button0 to Button9, 10 to 49 are the
		// axis halves (Axis3 negative at 16, positive at 17), and key slots start at 50.
		inputs = new InputElement[NumButtons + NumAxis * 2 + keyNames.Length];

		for( int k = 0; k < NumButtons; k++ )
		{
			inputs[k] = new InputElement();
			inputs[k].InputName = "Button" + k;
		}

		for (int k = 0; k < NumAxis; k++)
		{
			inputs[NumButtons + k * 2] = new InputElement();
			inputs[NumButtons + k * 2].InputName = "Axis" + k;
			inputs[NumButtons + k * 2].Negative = true;
			inputs[NumButtons + k * 2].IsAxis = true;

			inputs[NumButtons + k * 2 + 1] = new InputElement();
			inputs[NumButtons + k * 2 + 1].InputName = "Axis" + k;
			inputs[NumButtons + k * 2 + 1].Negative = false;
			inputs[NumButtons + k * 2 + 1].IsAxis = true;
		}

		for (int k = 0; k < keyNames.Length; k++)
		{
			inputs[NumButtons + NumAxis * 2 + k] = new InputElement();
			inputs[NumButtons + NumAxis * 2 + k].IsKey = true;
			inputs[NumButtons + NumAxis * 2 + k].KeyCode = keys[k];
		}
	}

	public float GetInputValue(int num)
	{
		if (num >= 0 && num < inputs.Length)
		{
			return inputs[num].value;
		}

		return 0;
	}

	/// <summary>
	/// Only one callback waits at a time; a second call replaces the first before it fires.
	/// </summary>
	public void NextInput (OnTrigger callback)
	{
		OnNextInput = callback;
	}

	// Update is called once per frame
	void Update () {
		bool triggered = false;
		for (int k = 0; k < inputs.Length; k++)
		{

			if (inputs[k] == null)
			{
				continue;
			}

			inputs[k].Update();

			// The first input past 0.9 in index order goes to the waiting callback; it is cleared
			// before the call so the callback can register a new one, which waits for the next frame.
			if (!triggered && OnNextInput != null && inputs[k].value > 0.9f)
			{
				OnTrigger callback = OnNextInput;
				OnNextInput = null;
				triggered = true;
				callback(k);
			}
		}
	}
}
