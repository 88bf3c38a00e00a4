/*
 * Mirrors this camera's image horizontally by scaling projection x by -1 before culling. Because a
 * mirror flips triangle winding, backface handling is reversed while rendering and restored
 * afterwards.
 */
using UnityEngine;
 
public class FlipCamera : MonoBehaviour
{
    void OnPreCull()
    {
        camera.ResetWorldToCameraMatrix();
        camera.ResetProjectionMatrix();
        camera.projectionMatrix *= 
            Matrix4x4.TRS( 
                Vector3.zero, 
                Quaternion.identity, 
                new Vector3(-1,1,1));
    }

    void OnPreRender()
    {
        GL.SetRevertBackfacing(true);
    }

    void OnPostRender()
    {
        GL.SetRevertBackfacing(false);
    }

    // Update is called once per frame
    void Update () {
	
	}
}
