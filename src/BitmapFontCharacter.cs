/*
 * Holds one glyph of a bitmap font: its code, its pixel rectangle in the font texture, its
 * placement offset, how far it advances the pen, and kerning amounts indexed by the code of the
 * character that follows. ParseCharacter fills these from one glyph line. UV0 and UV1 are not set
 * here; BitmapText computes them from Position, Size and the font's texture size the first time
 * the glyph is drawn.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BitmapFontCharacter : ScriptableObject {
	public int ID;
	public Vector2 UV0;
	public Vector2 UV1;
	public Vector2 Size;
	public Vector2 Offset;
    public Vector2 Position;
	public int XAdvance;
	public List<int> Kernings;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
		
	/// <summary>
	/// Each value runs from the end of its key to the next space, so every key read here, including
	/// xadvance, must be followed by a space. Searching for "x=" and "y=" finds the plain keys,
	/// because "xoffset=" and "yoffset=" do not contain those substrings.
	/// </summary>
	public void ParseCharacter(string Descriptor){
		//character id=10    x=785 y=90   width=22  height=58  xoffset=-6   yoffset=4    xadvance=20  page=0 chnl=0 
		
		int idInd = Descriptor.IndexOf("id=");
		int idEnd = Descriptor.IndexOf(" ",idInd + 3);
		
		int xInd = Descriptor.IndexOf("x=");
		int xEnd = Descriptor.IndexOf(" ",xInd + 2);
		
		int yInd = Descriptor.IndexOf("y=");
		int yEnd = Descriptor.IndexOf(" ",yInd + 2);
		
		int wInd = Descriptor.IndexOf("width=");
		int wEnd = Descriptor.IndexOf(" ",wInd + 6);
		
		int hInd = Descriptor.IndexOf("height=");
		int hEnd = Descriptor.IndexOf(" ",hInd + 7);
		
		int xoInd = Descriptor.IndexOf("xoffset=");
		int xoEnd = Descriptor.IndexOf(" ",xoInd + 8);
		
		int yoInd = Descriptor.IndexOf("yoffset=");
		int yoEnd = Descriptor.IndexOf(" ",yoInd + 8);
		
		int xaInd = Descriptor.IndexOf("xadvance=");
		int xaEnd = Descriptor.IndexOf(" ",xaInd + 9);
		
		// Example from the sample line above: id=10 gives ID 10, x=785 y=90 gives Position (785,
		// 90), and xoffset=-6 yoffset=4 gives Offset (-6, 4).
		this.ID = int.Parse(Descriptor.Substring(idInd + 3, idEnd - (idInd + 3)).Trim());
		this.Position = new Vector2(float.Parse(Descriptor.Substring(xInd + 2, xEnd - (xInd + 2)).Trim()),
                                    float.Parse(Descriptor.Substring(yInd + 2, yEnd - (yInd + 2)).Trim()));
		this.Size = new Vector2(float.Parse(Descriptor.Substring(wInd + 6, wEnd - (wInd + 6)).Trim()),
		                       float.Parse(Descriptor.Substring(hInd + 7, hEnd - (hInd + 7)).Trim()));
		this.Offset = new Vector2(float.Parse(Descriptor.Substring(xoInd + 8, xoEnd - (xoInd + 8)).Trim()),
		                        float.Parse(Descriptor.Substring(yoInd + 8, yoEnd - (yoInd + 8)).Trim()));
		this.XAdvance = int.Parse(Descriptor.Substring(xaInd + 9, xaEnd - (xaInd + 9)).Trim());
		
	}
	
	
}
