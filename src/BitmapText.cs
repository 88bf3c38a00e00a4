/*
 * Draws a string as a mesh of textured quads, one for each character that has a glyph in a
 * BitmapFont. The mesh is rebuilt when Text or CharHeight changes, and on every frame in the
 * editor. OnEnable (in play) and Start make sure a MeshRenderer and a MeshFilter exist.
 * RegenerateMesh measures the string, aligns it, and writes four vertices and two triangles per
 * glyph into a mesh taken from a shared static pool or newly created. OnDestroy returns the mesh
 * to that pool for later texts to reuse.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class BitmapText : MonoBehaviour {
	

    /// <summary>
    /// One pool is shared by every text: OnDestroy adds meshes to it, and RegenerateMesh takes the
    /// first one when the filter has no mesh.
    /// </summary>
    public static List<Mesh> FreeMeshes = new List<Mesh>();

	
	public float CharHeight = 1;
	public float Kerning = 1;
	public BitmapFont Font;
	public string Text;
	protected string shownText;
	protected float lastHeight;
	
	protected MeshRenderer renderer;
	protected MeshFilter meshFilter;
	public int VerticalOrientation;
	/// <summary>
	/// 0 centres the text on the origin, 1 ends it at the origin, and any other value starts it at
	/// the origin.
	/// </summary>
	public int horizontalAlignment;
	
	protected Mesh UsedMesh;
	protected float Width;

    protected Material UsedMaterial;
	
	// Use this for initialization
	void Start () {
		
		this.renderer = this.gameObject.GetComponent<MeshRenderer>();
		if (this.renderer == null)
		{
			this.renderer = this.gameObject.AddComponent<MeshRenderer>();
		}
		
		this.meshFilter = this.gameObject.GetComponent<MeshFilter>();
		if (this.meshFilter == null)
		{
			this.meshFilter = this.gameObject.AddComponent<MeshFilter>();
		}
		
		// In play, OnEnable has already given this text its own mesh.
		if (!Application.isPlaying)
			this.meshFilter.mesh = null;
		
	}

    void OnEnable()
    {
        if (Application.isPlaying)
        {
            this.renderer = this.gameObject.GetComponent<MeshRenderer>();
            if (this.renderer == null)
            {
                this.renderer = this.gameObject.AddComponent<MeshRenderer>();
            }

            this.meshFilter = this.gameObject.GetComponent<MeshFilter>();
            if (this.meshFilter == null)
            {
                this.meshFilter = this.gameObject.AddComponent<MeshFilter>();
            }

            // Clearing both in play makes RegenerateMesh give this instance a pooled or new mesh
            // and reassign the font's material.
            this.renderer.sharedMaterial = null;
            this.meshFilter.sharedMesh = null;
            if (this.Font != null)
                this.RegenerateMesh();
        }
        
    }

    public float GetWidth()
    {
        return Width;
    }
	private void RegenerateMesh()
	{
        Mesh NewMesh = this.meshFilter.sharedMesh;
        if (NewMesh == null)
        {
            if (BitmapText.FreeMeshes.Count > 0)
            {
                NewMesh = BitmapText.FreeMeshes[0];
                this.meshFilter.mesh = NewMesh;
                BitmapText.FreeMeshes.RemoveAt(0);
            }
            else
            {
                NewMesh = new Mesh();
                this.meshFilter.mesh = NewMesh;
            }
        }

        UsedMesh = NewMesh;

        // Clearing first drops old geometry before arrays of a possibly different length are
        // assigned.
        NewMesh.Clear();
        NewMesh.MarkDynamic();

		// Arrays are sized for every character in Text; a character with no glyph leaves its
		// entries zeroed, which gives zero-area triangles.
		int[] triangles = new int[this.Text.Length * 2 * 3];
		Vector2[] uvs = new Vector2[this.Text.Length * 4];
		Vector3[] verts = new Vector3[this.Text.Length * 4];
		Color[] colours = new Color[this.Text.Length * 4];
		
		Vector2 offset = Vector2.zero;
		
		BitmapFontCharacter prevChar = null;
		
		// Converts font pixels to world units. Example: CharHeight 1 with font Size 32 gives 1/32
		// unit per pixel.
		float yOffs = this.CharHeight / (float)this.Font.Size;
		float extraSpacing = (this.Font.Padding.left + this.Font.Padding.right);
		
		float trueWidth = 0;
		// This first pass uses the same per-glyph advance as the layout pass, so the total width,
		// and with it the alignment, is known before any vertex is placed. Example: two glyphs
		// with XAdvance 20, Padding.left 2 and yOffs 1/32 measure 44/32 = 1.375.
		for(int i = 0; i < this.Text.Length; i++)
		{
			string text = this.Text.Substring(i,1);
			// Character codes index the font list directly; a code beyond the list's range is
			// skipped like a missing glyph.
			int aChar = System.Convert.ToInt32(char.Parse(text));
			BitmapFontCharacter thisChar = aChar < this.Font.Characters.Count ? this.Font.Characters[aChar] : null;
			if (thisChar != null)
				trueWidth += (thisChar.XAdvance + this.Font.Padding.left) * yOffs;
		}
		
		this.Width = trueWidth;

		Vector2 OffsetWidth = new Vector2();
		
		if (this.horizontalAlignment == 0)
		{
			OffsetWidth.x = -trueWidth/2;
		}
		if (this.horizontalAlignment == 1)
		{
			OffsetWidth.x = -trueWidth;
		}
		
		for(int i = 0; i < this.Text.Length; i++)
		{
			string text = this.Text.Substring(i,1);
			int aChar = System.Convert.ToInt32(char.Parse(text));
			BitmapFontCharacter thisChar = aChar < this.Font.Characters.Count ? this.Font.Characters[aChar] : null;
			
			if (thisChar == null)
				continue;
			
			Vector2 size = thisChar.Size * yOffs ;
			
			// The quad's top-left is the pen x plus the glyph's x offset, and CharHeight minus its
			// y offset, so the line's top sits at CharHeight and y grows upward.
			Vector2 thisOffset = new Vector2(offset.x, this.CharHeight) + new Vector2(thisChar.Offset.x,-thisChar.Offset.y) * yOffs + OffsetWidth;
            if (prevChar != null && prevChar.Kernings != null && prevChar.Kernings.Count > aChar)
            {
                // Kerning shifts only this quad, scaled by the Kerning multiplier; the pen
                // position is not changed by it.
                thisOffset.x += prevChar.Kernings[aChar] * yOffs * Kerning;
            }
			
			// UVs are cached on the shared glyph object, and a zero value means not yet computed.
			// V is taken as 1 minus the pixel ratio because texture pixel rows count from the top.
			if (thisChar.UV0 == Vector2.zero)
                thisChar.UV0 = new Vector2(thisChar.Position.x / this.Font.TextureSize.x, 1 - thisChar.Position.y / this.Font.TextureSize.y);
			if (thisChar.UV1 == Vector2.zero)
                thisChar.UV1 = new Vector2((thisChar.Position.x + thisChar.Size.x) / this.Font.TextureSize.x,
                                           1 - (thisChar.Position.y + thisChar.Size.y) / this.Font.TextureSize.y);

			
			
			// Vertices go top-left, top-right, bottom-left, bottom-right, in the same order as the
			// UVs below.
			verts[i * 4] = new Vector3(thisOffset.x, thisOffset.y, 0);
			verts[i * 4 + 1] = new Vector3(thisOffset.x + size.x, thisOffset.y, 0);
			verts[i * 4 + 2] = new Vector3(thisOffset.x, thisOffset.y - size.y, 0);
			verts[i * 4 + 3] = new Vector3(thisOffset.x + size.x, thisOffset.y - size.y, 0);
			
			colours[i * 4] = Color.white;
			colours[i * 4 + 1] = Color.white;
			colours[i * 4 + 2] = Color.white;
			colours[i * 4 + 3] = Color.white;
			
			uvs[i * 4] = thisChar.UV0;
			uvs[i * 4 + 1] = new Vector2(thisChar.UV1.x, thisChar.UV0.y);
			uvs[i * 4 + 2] = new Vector2(thisChar.UV0.x, thisChar.UV1.y);
			uvs[i * 4 + 3] = thisChar.UV1;
			
			// The triangles 0-1-2 and 3-2-1 wind the same way, so both halves of the quad face the
			// same side.
			triangles[i * 6] = i * 4;
			triangles[i * 6 + 1] = i * 4 + 1;
			triangles[i * 6 + 2] = i * 4 + 2;
			triangles[i * 6 + 3] = i * 4 + 3;
			triangles[i * 6 + 4] = i * 4 + 2;
			triangles[i * 6 + 5] = i * 4 + 1;
				
			offset.x += (thisChar.XAdvance + this.Font.Padding.left) * yOffs;
			prevChar = thisChar;
			
		}
        NewMesh.vertices = verts;
        NewMesh.uv = uvs;
        NewMesh.colors = colours;
        NewMesh.triangles = triangles;
		
        NewMesh.RecalculateBounds();
        NewMesh.RecalculateNormals();
		
		// The font's material is assigned only when the renderer has none, so a material already
		// on the renderer is kept.
		if (this.renderer.sharedMaterial == null)
		{
            this.renderer.sharedMaterial = this.Font.Material;
            UsedMaterial = this.renderer.sharedMaterial;
		}
	}

    void OnDestroy()
    {
        // The mesh goes back to the pool still holding its geometry; the next user clears it in
        // RegenerateMesh.
        if (UsedMesh != null)
            FreeMeshes.Add(UsedMesh);

    }
	// Update is called once per frame
	void Update () {
		
		if (this.Font == null)
			return;
		
		if (this.renderer == null)
		{
			this.renderer = this.gameObject.GetComponent<MeshRenderer>();
		}
		
		if (this.meshFilter == null)
		{
			this.meshFilter = this.gameObject.GetComponent<MeshFilter>();
		}
		
		if (this.renderer.sharedMaterial == null)
		{
			
            this.renderer.sharedMaterial = this.Font.Material;
            UsedMaterial = this.renderer.sharedMaterial;
		}
		
		// In edit mode the mesh is rebuilt every frame, so font or alignment edits show at once.
		// In play, only a change to Text or CharHeight triggers a rebuild.
		if (this.lastHeight != this.CharHeight || this.shownText != this.Text || !Application.isPlaying)
		{
			this.shownText = this.Text;
			this.lastHeight = this.CharHeight;
			this.RegenerateMesh();
		}
	}

}
