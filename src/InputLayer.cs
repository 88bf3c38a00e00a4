/*
 * Binds named actions to input slots of an InputManager one at a time. AddButton waits for the
 * next pressed slot and, if that slot is already bound, simply waits again.
 */
using UnityEngine;
using System.Collections.Generic;

public class InputLayer : MonoBehaviour {

	public delegate void KeyMapped ();

	public InputManager inputManager;

	protected Dictionary<string, int> mapping = new Dictionary<string,int > ();

	protected List<int> alreadyMapped = new List<int>();

	// Use this for initialization
	void Start () {
		inputManager = FindObjectOfType<InputManager> ();
	}

	public void AddButton(string name, KeyMapped callback)
	{
		if (inputManager == null)
		{
			inputManager = FindObjectOfType<InputManager>();
		}

		inputManager.NextInput (delegate(int num) {
			if(!alreadyMapped.Contains(num))
			{
				Debug.Log(name + " _ " + num);
				// Dictionary.Add throws if the same name is bound a second time.
				mapping.Add(name, num);
				alreadyMapped.Add(num);
				callback();
			}else
			{
				AddButton(name, callback);
			}
		});
	}

	public float GetInputValue(string name)
	{
		if (mapping.ContainsKey(name))
		{
			// An unbound name reads as 0 instead of failing.
			return inputManager.GetInputValue( mapping[name] );
		}

		return 0;
	}
}
