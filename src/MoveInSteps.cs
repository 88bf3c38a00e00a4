/*
 * In the editor, snaps the position to multiples of each step; in play mode the component destroys
 * itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MoveInSteps : MonoBehaviour {

  public float xStep = 1.0f;
  public float yStep = 1.0f;
  public float zStep = 1.0f;

	
	void Start () {
    if(Application.isPlaying) {
      Destroy(this);
    }		
	}
	
	void Update () {
	  if(!Application.isPlaying) {
      // The % operator keeps the sign, so x = -2.5 with step 1 gives -2, which rounds toward zero.
      transform.position = new Vector3(
        transform.position.x - (transform.position.x % xStep),
        transform.position.y - (transform.position.y % yStep),
        transform.position.z - (transform.position.z % zStep)
      );	  
	  }
	}
}
