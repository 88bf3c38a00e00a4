/*
 * Keeps this object's x position a fixed world distance inside the left or right edge of a
 * camera's view, placing it again on start, on enable and every frame. When no camera is assigned,
 * Start takes the first one found on an ancestor. Without a camera nothing moves, and only x ever
 * changes.
 */
using UnityEngine;

public class FixToSide : MonoBehaviour {
    public Camera Camera;
    public float MarginLeft;
    public float MarginRight;

    void Start(){
        Transform parent = transform.parent;
        if(Camera==null){
            while(parent!=null){
                if(parent.camera!=null){
                    Camera = parent.camera;
                    break;
                }
                parent = parent.parent;
            }
        }
        Fix();
    }

    void Update(){
        Fix();
    }

    void Fix(){
        if(Camera==null)return;
        if(Camera.isOrthoGraphic){
            // Visible width in world units: orthographic size is half the view height, so twice it
            // times pixel width over pixel height.
            float sx = Camera.orthographicSize*2*(Camera.pixelWidth/Camera.pixelHeight);
            // A nonzero left margin wins over the right one; with both margins zero the object
            // stays where it is.
            if(MarginLeft!=0){
                transform.position = new Vector3(Camera.transform.position.x - sx/2 + MarginLeft, transform.position.y, transform.position.z);
            }else if(MarginRight != 0){
                transform.position = new Vector3(Camera.transform.position.x + sx/2 - MarginRight, transform.position.y, transform.position.z);
            }
        }else{
            if(MarginLeft!=0){
                // The object's screen depth is passed, so the edge is taken at the object's
                // distance from the camera.
                Vector3 lp = Camera.ScreenToWorldPoint(new Vector3(0, Camera.pixelHeight/2, Camera.WorldToScreenPoint(transform.position).z));
                transform.position = new Vector3(lp.x + MarginLeft, transform.position.y, transform.position.z);
            }else if(MarginRight!=0){
                // Same depth handling as the left case, but taking the right screen edge.
                Vector3 lp = Camera.ScreenToWorldPoint(new Vector3(Camera.pixelWidth, Camera.pixelHeight/2, Camera.WorldToScreenPoint(transform.position).z));
                transform.position = new Vector3(lp.x - MarginRight, transform.position.y, transform.position.z);
            }
        }
    }

    void OnEnable(){
        Fix();
    }
}
