/*
 * Walks a queue of mappings one at a time. StartMapping stores the layer and callback, then
 * NextButton passes the head entry's name to the layer's AddButton, along with a delegate that
 * drops that entry and recurses. Once the queue is empty, the completion callback runs. While
 * entries remain, OnGUI shows the head entry's description in the centre of the screen.
 */
using UnityEngine;
using System.Collections.Generic;
public class InputMapper : MonoBehaviour {

  public delegate void OnComplete();

  protected InputLayer layer;
  protected OnComplete complete;

  public class Mapping {
    public string Name;
    public string Description;

    public Mapping(string name, string description){
      Name = name;
      Description = description;
    }
  }

  protected GUIStyle textStyle;
  protected GUIStyle outlineStyle;
  protected List<Mapping> toMap = new List<Mapping>();

  // Use this for initialization
  void Start () {
  
  }

  /// <summary>
  /// Mappings must be queued with AddMapping before this is called, since an empty queue runs the
  /// callback immediately.
  /// </summary>
  public void StartMapping(InputLayer layer, OnComplete callback){
    this.complete = callback;
    this.layer = layer;
    NextButton();
  }

  protected void NextButton(){
    if(toMap.Count > 0){
      layer.AddButton( toMap[0].Name, delegate () {
        toMap.RemoveAt(0);
        NextButton();
      });
    } else {
      complete();
    }
  }

  public void AddMapping(string name, string description){
    toMap.Add(new Mapping(name, description));
  }

  void OnGUI () {
    if(layer != null && toMap.Count > 0) {
      // The styles are built lazily here because GUI.skin can only be read inside OnGUI.
      if(outlineStyle == null) {
        outlineStyle = new GUIStyle(GUI.skin.label);
        outlineStyle.fontStyle = FontStyle.Bold;
        outlineStyle.fontSize = 20;
        outlineStyle.alignment = TextAnchor.MiddleCenter;
        outlineStyle.normal.textColor = Color.black;


        textStyle = new GUIStyle(GUI.skin.label);
        textStyle.fontStyle = FontStyle.Bold;
        textStyle.fontSize = 20;
        textStyle.alignment = TextAnchor.MiddleCenter;
        textStyle.normal.textColor = Color.white;
      }
      // Four black copies offset one pixel diagonally, drawn before the white copy at 0,0, outline
      // the text.
      GUI.Label(new Rect(1, 1, Screen.width, Screen.height), toMap[0].Description, outlineStyle);
      GUI.Label(new Rect(-1, -1, Screen.width, Screen.height), toMap[0].Description, outlineStyle);
      GUI.Label(new Rect(-1, 1, Screen.width, Screen.height), toMap[0].Description, outlineStyle);
      GUI.Label(new Rect(1, -1, Screen.width, Screen.height), toMap[0].Description, outlineStyle);

      GUI.Label(new Rect(0, 0, Screen.width, Screen.height), toMap[0].Description, textStyle);
    }
  }

  // Update is called once per frame
  void Update () {
  
  }
}
