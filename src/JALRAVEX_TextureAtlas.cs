/*
 * Holds one atlas: its page images, their sizes, and the frame records that sprites pick from,
 * plus a cache of one material per page and shader name. Sprites call GetShaderMaterial with a
 * frame, which maps the call to that frame's page. The material is built on first use with the
 * page bound to the requested texture property, and the same material is handed back afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texture Atlas
/// </summary>
public class JALRAVEX_TextureAtlas : MonoBehaviour {
    #region Internal Variables
    public Vector2 TextureSize;
    public Texture2D Texture;
    /// <summary>
    /// Sizes of the textures of this Texture Atlas
    /// </summary>
    public Vector2[] TextureSizes;
    /// <summary>
    /// Multiple Textures for this Texture Atlas
    /// </summary>
    public Texture2D[] TextureImages;
    /// <summary>
    /// JALRAVEX_Texture infos of the Texture Atlas
    /// </summary>
    public JALRAVEX_Texture[] Textures;
    /// <summary>
    /// Materials to use
    /// </summary>
    public MaterialDictionary[] Materials;
    [Serializable]
    public class MaterialDictionary : JALRAVEX_Dictionary<string, Material> { }
    #endregion

    #region Constructors
    public List<JALRAVEX_Texture> textures = new List<JALRAVEX_Texture>();
    #endregion

    #region Main Code
    void Start() {

    }

    public Material GetShaderMaterial(string Name, string TexName, int TexNum) {
        // The cache is rebuilt from empty whenever its length stops matching the number of pages,
        // which drops every cached material.
        if (Materials == null || Materials.Length != TextureImages.Length) {
            Materials = new MaterialDictionary[TextureImages.Length];
        }
        if (TexName == string.Empty) TexName = "_MainTex";
        // A page index at or past the page count returns null.
        if (Materials.Length > TexNum) {
            if (Materials[TexNum] == null) Materials[TexNum] = new MaterialDictionary();

            // Entries are keyed by shader name only. A missing or destroyed material is recreated
            // with the shader from JALRAVEX_ShaderDictionary.
            if (!Materials[TexNum].ContainsKey(Name) || Materials[TexNum][Name] == null) {
                Material Ret = new Material(JALRAVEX_ShaderDictionary.GetShader(Name));
                Ret.SetTexture(TexName, TextureImages[TexNum]);
                if (Materials[TexNum].ContainsKey(Name)) {
                    Materials[TexNum][Name] = Ret;
                } else {
                    Materials[TexNum].Add(Name, Ret);
                }
            }

            // Rebinds the page under TexName if the cached material holds something else there,
            // for example after a call with a different texture property name.
            if (Materials[TexNum][Name].GetTexture(TexName) != TextureImages[TexNum]) {
                Materials[TexNum][Name].SetTexture(TexName, TextureImages[TexNum]);
            }
            return Materials[TexNum][Name];
        }
        return null;
    }

    public Material GetShaderMaterial(string Name, string TexName, JALRAVEX_Texture texture) {
        return this.GetShaderMaterial(Name, TexName, texture.AtlasNumber);
    }

    /// <summary>
    /// Reads the textures list, not the Textures array that sprites search.
    /// </summary>
    public string[] GetNames() {
        string[] ret = new string[textures.Count];
        for (int i = 0; i < textures.Count; i++) {
            ret[i] = textures[i].name;
        }
        return ret;
    }
    #endregion
}
