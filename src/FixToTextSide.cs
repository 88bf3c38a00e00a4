/*
 * Each frame sets local x to Margin plus the text width times HorizontalOrientation, so the
 * default -1 moves it that width toward negative x.
 */
using UnityEngine;

public class FixToTextSide : MonoBehaviour {
    public BitmapText Text;
    public float Margin;
    public int HorizontalOrientation = -1;

    void Start(){
    }

    void Update(){
        transform.localPosition = new Vector3(Margin+Text.GetWidth()*HorizontalOrientation, transform.localPosition.y, transform.localPosition.z);
    }
}
