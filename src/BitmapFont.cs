/*
 * Holds the metrics, glyphs and kerning pairs of a bitmap font read from a text descriptor made of
 * sections of key=value pairs. ParseDescriptor walks Descriptor one character at a time. A section
 * keyword selects which keys are tried at the current index, and each recognised key parses its
 * value and moves the index past it. Glyphs become BitmapFontCharacter objects stored in
 * Characters at the index of their code. Kerning pairs are then added to the glyph that comes
 * first in each pair, so the chars section must come before the kernings section. BitmapText reads
 * these fields to lay out text.
 */
using UnityEngine;
using System.Collections.Generic;

public class BitmapFont : MonoBehaviour {


    public List<Material> FreeMaterials = new List<Material>();
	public Texture Texture;
	public string Descriptor;
	public int Size;
	public int LineHeight;
	public int Base;
	public RectOffset Padding;
	public Vector2 Spacing;
	public Vector2 TextureSize;
    public List<BitmapFontCharacter> Characters;
	public Material Material;
	public string Path;
	public string TextureName;
	public string Name;
	public bool Bold;
	public bool Italic;
	
	
	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Descriptor must be set before calling; a second call destroys the glyph objects from the
	/// previous call before building a new list.
	/// </summary>
	public void ParseDescriptor(){
		bool isInfo = false;
		bool isChars = false;
		bool isKernings = false;
		bool isCommon = false;
		bool isPage = false;
		if (this.Characters != null && this.Characters.Count > 0)
			for (int i = 0; i < this.Characters.Count; i++)
				DestroyImmediate(this.Characters[i]);
		this.Characters = new List<BitmapFontCharacter>();
		// Stopping this many characters before the end keeps an eight-character match at i inside
		// the string.
		for (int i = 0; i < this.Descriptor.Length - 7; i++)
		{
			// Each section keyword clears every flag but its own, so only that section's keys are
			// tried; key matching continues in the same iteration from the index past the keyword.
			if (this.Descriptor.Substring(i,4) == "info"){
				i += 4;
				isChars = false; isKernings = false; isInfo = true; isCommon = false; isPage = false;
			}
           else if (this.Descriptor.Substring(i, 6) == "chars ")
            {
                i += 5;
                isChars = true; isKernings = false; isInfo = false; isCommon = false; isPage = false;
            }
            else if (this.Descriptor.Substring(i, 6) == "common") {
				i += 6;
				isChars = false; isKernings = false; isInfo = false; isCommon = true; isPage = false;
			}
			else if (this.Descriptor.Substring(i,4) == "page") {
				i += 4;
				isChars = false; isKernings = false; isInfo = false; isCommon = false; isPage = true;
				
			}
			else if (this.Descriptor.Substring(i,8) == "kernings") {
				i += 4;
				isChars = false; isKernings = true; isInfo = false; isCommon = false; isPage = false;
			}
			
			if (isInfo) {
				if (this.Descriptor.Substring(i,6) == "face=\"") {
					i += 6;
					// The value runs to the closing quote; i lands on that quote and the loop's
					// increment steps past it.
					int next = this.Descriptor.IndexOf("\"",i);
					this.Name = this.Descriptor.Substring(i, next-i);
					i = next;	
				}
				else if (this.Descriptor.Substring(i,5) == "size=") {
					i += 5;
					int next = this.Descriptor.IndexOf(" ",i);
					this.Size = int.Parse(this.Descriptor.Substring(i, next-i));
					i = next;
				}
				else if (this.Descriptor.Substring(i,5) == "bold=") {
					i += 5;
					int next = this.Descriptor.IndexOf(" ",i);
					// Only the text "1" counts as true; any other value gives false.
					this.Bold = this.Descriptor.Substring(i, next-i) == "1";
					i = next;
				}
				else if (this.Descriptor.Substring(i,7) == "italic=") {
					i += 7;
					int next = this.Descriptor.IndexOf(" ",i);
					this.Italic = this.Descriptor.Substring(i, next-i) == "1";
					i = next;
				}
				else if (this.Descriptor.Substring(i,8) == "padding=") {
					i += 8;
					int next = this.Descriptor.IndexOf(" ",i);
					string padStr = this.Descriptor.Substring(i, next-i);
					// Padding is four comma-separated integers in the order up, right, down, left,
					// passed as RectOffset left, right, top, bottom.
					string[] padStrArray = padStr.Split(',');
					// Example: "padding=1,2,3,4" gives left 4, right 2, top 1, bottom 3.
					this.Padding = new RectOffset(int.Parse(padStrArray[3]),int.Parse(padStrArray[1]),
					                          int.Parse(padStrArray[0]),int.Parse(padStrArray[2]));
					i = next;
				}
				else if (this.Descriptor.Substring(i,8) == "spacing=") {
					i += 8;
					int next = this.Descriptor.IndexOf(" ",i);
					string spaceStr = this.Descriptor.Substring(i, next-i);
					string[] spaceStrArray = spaceStr.Split(',');
					this.Spacing = new Vector2(float.Parse(spaceStrArray[0]), float.Parse(spaceStrArray[1]));
					i = next;
				}
			}
			
			if (isCommon) {
				if (this.Descriptor.Substring(i,11) == "lineHeight=") {
					i += 11;
					int next = this.Descriptor.IndexOf(" ",i);
					this.LineHeight = int.Parse(this.Descriptor.Substring(i, next-i));
					i = next;
				}
				else if (this.Descriptor.Substring(i,5) == "base=") {
					i += 5;
					int next = this.Descriptor.IndexOf(" ",i);
					this.Base = int.Parse(this.Descriptor.Substring(i, next-i));
					i = next;
				}
				else if (this.Descriptor.Substring(i,7) == "scaleW=") {
					i += 7;
					int next = this.Descriptor.IndexOf(" ",i);
					// scaleW and scaleH are the texture size in pixels; BitmapText divides glyph
					// pixel positions by them to get UVs.
					this.TextureSize.x = int.Parse(this.Descriptor.Substring(i, next-i));
					i = next;
				}
				else if (this.Descriptor.Substring(i,7) == "scaleH=") {
					i += 7;
					int next = this.Descriptor.IndexOf(" ",i);
					this.TextureSize.y = int.Parse(this.Descriptor.Substring(i, next-i));
					i = next;
				}
			}
			if (isPage) {
				if (this.Descriptor.Substring(i,6) == "file=\"") {
					i += 6;
					int next = this.Descriptor.IndexOf("\"",i);
					this.TextureName = this.Descriptor.Substring(i, next-i);
					i = next;	
				}
			}
			if (isChars) {
				if (this.Descriptor.Substring(i,5) == "char ") {
					i += 5;
					BitmapFontCharacter character = BitmapFontCharacter.CreateInstance<BitmapFontCharacter>();
					// A glyph line is cut at the next carriage return, so the descriptor's lines
					// must end with "\r".
					int next = this.Descriptor.IndexOf("\r",i);
					character.ParseCharacter(this.Descriptor.Substring(i, next-i));
					// The list is padded with nulls until the ID fits, so Characters is indexed by
					// character code and codes with no glyph stay null. Example: a first glyph
					// with ID 65 grows an empty list to 66 entries.
					while (this.Characters.Count <= character.ID) {
						
						this.Characters.Add(null);
					}
					// A negative ID adds no padding and the glyph is not stored.
					if (character.ID >= 0)
						this.Characters[character.ID] = character;
					i = next;
				}
				
			}
			if (isKernings) {
				if (this.Descriptor.Substring(i,8) == "kerning ") {
					i += 8;
					int next = this.Descriptor.IndexOf("\r",i);
					string kerning = this.Descriptor.Substring(i, next-i);
					int firstInd = kerning.IndexOf("first=");
					int secondInd = kerning.IndexOf("second=");
					int amtInd = kerning.IndexOf("amount=");
					// Each number is cut from between its key and the next key, so the keys must
					// come in the order first, second, amount. Example: "first=86  second=65
					// amount=-2" gives 86, 65 and -2 after trimming.
					int first = int.Parse(kerning.Substring(firstInd + 6, secondInd - (firstInd + 6)).Trim());
					int second = int.Parse(kerning.Substring(secondInd + 7, amtInd - (secondInd + 7)).Trim());
					int amt = int.Parse(kerning.Substring(amtInd + 7).Trim());
					if (first >= 0) {
						Debug.Log(first);
						// first must index a glyph already loaded. The amount is stored at the
						// index of the second code, and the list is padded with zeros, so pairs
						// that are not listed read as 0.
						if (this.Characters[first].Kernings == null){
							this.Characters[first].Kernings = new List<int>();
						}
						while (this.Characters[first].Kernings.Count <= second)
							this.Characters[first].Kernings.Add(0);
						this.Characters[first].Kernings[second] = amt;
					}
				}
			}
		}
	}
}
