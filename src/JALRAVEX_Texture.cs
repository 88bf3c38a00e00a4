using System;
using UnityEngine;

/// <summary>
/// Texture Info class
/// </summary>
public class JALRAVEX_Texture : ScriptableObject {

    /// <summary>
    /// UV X coordinate
    /// </summary>
    public float UVX;
    /// <summary>
    /// UV Y coordinate
    /// </summary>
    public float UVY;
    /// <summary>
    /// UV Width coordinate
    /// </summary>
    public float UVW;
    /// <summary>
    /// UV Height coordinate
    /// </summary>
    public float UVH;
    /// <summary>
    /// Left Margin
    /// </summary>
    public float MarginLeft;
    /// <summary>
    /// Top Margin
    /// </summary>
    public float MarginTop;
    /// <summary>
    /// Right Margin
    /// </summary>
    public float MarginRight;
    /// <summary>
    /// Bottom Margin
    /// </summary>
    public float MarginBottom;
    /// <summary>
    /// Ratio of the image
    /// </summary>
    public float Ratio;
    /// <summary>
    /// Number of the texture if the atlas has more than one
    /// </summary>
    public int AtlasNumber;
    /// <summary>
    /// Frame Number
    /// </summary>
    public int Index;

    /// <summary>
    /// The frame name is shown wherever a frame is printed or listed.
    /// </summary>
    public override string ToString(){
        return name;
    }
}
