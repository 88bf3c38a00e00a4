using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Textures in scene
/// </summary>
public class JALRAVEX_Textures : MonoBehaviour {
    /// <summary>
    /// All TextureAtlases
    /// </summary>
    public List<JALRAVEX_TextureAtlas> TextureAtlases = new List<JALRAVEX_TextureAtlas>();

    // Use this for initialization
    void Start () {
	}

    // Update is called once per frame
    void Update () {
	}
}
