/*
 * Gives every mesh renderer under each child whose name starts with "Bus" the chosen color
 * material. The color index is the second "_"-separated part of the selected bus string, so "2_3"
 * gives colors[3].
 */
using System;
using UnityEngine;

public class CarColor : MonoBehaviour {

	public Material[] colors;

	// Use this for initialization
	void Start () 
	{
		string[] selected = PlayerData.GetSelectedBus().Split(new string[]{"_"}, StringSplitOptions.None);
		int color = int.Parse(selected[1]);
		for (int i = 0; i < transform.childCount; i++)
		{
			var t = transform.GetChild(i);
			if (t.name.StartsWith("Bus"))
			{
				var m = t.GetComponentsInChildren<MeshRenderer>();
				foreach (var mr in m) {
					mr.material = colors[color];
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
