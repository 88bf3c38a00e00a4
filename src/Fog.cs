/*
 * Applies linear fog and matches the Main Camera's background color and far clip to it. Start
 * registers Instance and calls UpdateFog, which pulls both fog distances closer as
 * QualityManager.currentQuality rises. Outside play mode, Update keeps writing the raw values each
 * frame without that adjustment.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Fog : MonoBehaviour {

    public static Fog Instance;

	public float FogStart = 10;
	public float FogEnd = 20;
	public float FogDensity = 0.5f;
	public Color FogColor = new Color(100/255f,100/255f,100/255f);


    // Use this for initialization
    void Start()
    {
        Instance = this;
        UpdateFog();
    }

    public void UpdateFog()
    {
        RenderSettings.fog = true;
        RenderSettings.fogMode = FogMode.Linear;
        RenderSettings.fogDensity = FogDensity;
        
        // Both distances shift by FogStart × quality / 12: with FogStart 10, FogEnd 20 and quality
        // 6, fog starts at 5 and ends at 15.
        RenderSettings.fogStartDistance = FogStart - FogStart*(QualityManager.currentQuality/12f);
        RenderSettings.fogEndDistance = FogEnd - FogStart * (QualityManager.currentQuality / 12f);
        
        RenderSettings.fogColor = FogColor;


        Camera c =  GameObject.Find("Main Camera").camera;
        
        c.clearFlags = CameraClearFlags.SolidColor;
        // The far clip uses the unadjusted FogEnd, and a solid background in the fog color lets
        // clipped distance blend into the fog.
        c.farClipPlane = FogEnd;
        c.backgroundColor = FogColor;

    }

	// Update is called once per frame
	void Update () 
	{
        if (!Application.isPlaying)
        {
            RenderSettings.fogMode = FogMode.Linear;
            RenderSettings.fogDensity = FogDensity;
            RenderSettings.fogStartDistance = FogStart;
            RenderSettings.fogEndDistance = FogEnd;
            RenderSettings.fogColor = FogColor;
        }


	
	}
}
