/*
 * Lets PageUp and PageDown pass player control to the next or previous bus in Busses, wrapping at
 * both ends. The orbiting camera is then pointed at the newly chosen bus.
 */
using UnityEngine;

public class SwitchBus : MonoBehaviour {
    public Bus[] Busses;
    public CameraRotateAround Around;

    /// <summary>
    /// Starts at 0, so the first key press takes control away from Busses[0].
    /// </summary>
    protected int currentBus;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.PageUp))
        {
            Busses[currentBus].IsPlayer = false;
            // With three busses, PageUp from index 2 wraps to 0, and PageDown from 0 wraps to 2.
            if (currentBus == Busses.Length - 1)
            {
                currentBus = 0;
            }
            else
            {
                currentBus++;
            }
            Busses[currentBus].IsPlayer = true;
            Around.around = Busses[currentBus].transform;
        }
        if (Input.GetKeyDown(KeyCode.PageDown))
        {
            Busses[currentBus].IsPlayer = false;
            if (currentBus == 0)
            {
                currentBus = Busses.Length - 1;
            }
            else
            {
                currentBus--;
            }
            Busses[currentBus].IsPlayer = true;
            Around.around = Busses[currentBus].transform;
        }
	}
}
