using UnityEngine;

public class FPS : MonoBehaviour {

    protected int lastFPS = 0;

    protected float measureFPS = 0;
    protected int count = 0;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Averages the instantaneous rate 1/deltaTime over 21 frames; the text keeps the last
        // average in between.
        measureFPS += 1f / Time.deltaTime;
        count++;
        if (count > 20)
        {
            lastFPS = (int)(measureFPS / count);
            measureFPS = 0;
            count = 0;
        }

        GetComponent<BitmapText>().Text = lastFPS + "FPS";

	}
}
