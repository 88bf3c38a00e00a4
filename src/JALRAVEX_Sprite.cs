/*
 * Renders one frame of a texture atlas as a single quad on this object's MeshFilter. The material
 * comes from the atlas's per-page cache and is set on the MeshRenderer. Start resolves the atlas
 * and frame from their stored names when the references are missing, and gives the mesh filter a
 * fresh mesh. Every property setter stores its value, sets changed and re-enables the component.
 * The next Update then rebuilds vertices, triangles and UVs from the size, position, alignment,
 * margin, flip and clip settings.
 */
using System;
using UnityEngine;

/// <summary>
/// Builds a four-vertex quad from one atlas frame and rebuilds it only when a setting changes, on
/// the first frame, or every frame in the editor; in play, after a rebuild the component disables
/// itself until a setter turns it back on.
/// </summary>
[ExecuteInEditMode]
[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(MeshFilter))]
public class JALRAVEX_Sprite : MonoBehaviour {
    #region Exposed Variables
    [SerializeField]
    protected JALRAVEX_Textures _Textures;
    [SerializeField]
    public JALRAVEX_TextureAtlas _TextureAtlas;
    [SerializeField]
    protected JALRAVEX_Texture _Texture;
    [SerializeField]
    protected string _ShaderName;
    [SerializeField]
    protected bool _IsUnique;
    [SerializeField]
    protected float _Width;
    [SerializeField]
    protected float _Height;
    [SerializeField]
    protected float _X;
    [SerializeField]
    protected float _Y;
    [SerializeField]
    protected float _Z;
    [SerializeField]
    protected bool _FitToCollider;
    [SerializeField]
    protected float _FitScaleX;
    [SerializeField]
    protected float _FitScaleY;
    [SerializeField]
    protected bool _KeepRatio;
    [SerializeField]
    protected bool _FlipHorizontal;
    [SerializeField]
    protected bool _FlipNormals;
    [SerializeField]
    protected float _ClipX;
    [SerializeField]
    protected float _ClipY;
    [SerializeField]
    protected int _HorizontalAlignment = 0;
    [SerializeField]
    protected int _VerticalAlignment = 0;
    [SerializeField]
    protected bool _UseOriginalSize;
    [SerializeField]
    protected float _ActualWidth;
    [SerializeField]
    protected float _ActualHeight;
    [SerializeField]
    protected bool _PixelPerfect;
    #endregion

    #region Internal Variables
    /// <summary>
    /// Forces one rebuild in play mode even if nothing was set. It stays true until a rebuild with
    /// both an atlas and a frame present gets past its start.
    /// </summary>
    protected bool firstFrame = true;
    /// <summary>
    /// Set by every setter and cleared at the end of a successful rebuild.
    /// </summary>
    protected bool changed = false;
    #region Private Variables
    [SerializeField]
    protected string _TextureName = "_MainTex";
    [SerializeField]
    protected float _ClipWidth = 1;
    [SerializeField]
    protected float _ClipHeight = 1;
    [SerializeField]
    protected string _FrameName = string.Empty;
    [SerializeField]
    protected string _TextureAtlasName = string.Empty;
    [SerializeField]
    protected float _SizeFactor = 1;
    /// <summary>
    /// When false, the transform's scale is ignored. When true, the quad's local width and height
    /// are divided by the absolute scale, so the rendered size stays at the computed size.
    /// </summary>
    public bool useScale = false;
    #endregion
    #endregion

    #region Getters/Setters
    #region Actuals
    public float ActualWidth {
        get { return _ActualWidth; }
    }

    public float ActualHeight {
        get { return _ActualHeight; }
    }
    #endregion

    public float SizeFactor {
        get { return _SizeFactor; }
        // Every setter below follows this pattern: store, mark changed and re-enable. A play-mode
        // rebuild leaves the component disabled, and without re-enabling Update would never run
        // again.
        set {
            _SizeFactor = value;
            this.changed = true;
            this.enabled = true;
        }
    }
    public bool UseOriginalSize {
        get { return _UseOriginalSize; }
        set {
            _UseOriginalSize = value;
            this.changed = true;
            this.enabled = true;
        }
    }
    public bool PixelPerfect {
        get { return _PixelPerfect; }
        set {
            _PixelPerfect = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    public int HorizontalAlignment {
        get { return _HorizontalAlignment; }
        set {
            _HorizontalAlignment = value;
            this.changed = true;
            this.enabled = true;
        }
    }
    public int VerticalAlignment {
        get { return _VerticalAlignment; }
        set {
            _VerticalAlignment = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    public bool FlipHorizontal {
        get { return _FlipHorizontal; }
        set {
            _FlipHorizontal = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    public bool FlipNormals {
        get { return _FlipNormals; }
        set {
            _FlipNormals = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    public bool KeepRatio {
        get { return _KeepRatio; }
        set {
            _KeepRatio = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Width of the sprite
    /// </summary>
    public float Width {
        get { return _Width; }
        set {
            _Width = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Height of the sprite
    /// </summary>
    public float Height {
        get { return _Height; }
        set {
            _Height = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Width of the clipping
    /// </summary>
    public float ClipWidth {
        get { return _ClipWidth; }
        set {
            _ClipWidth = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Height of the clipping
    /// </summary>
    public float ClipHeight {
        get { return _ClipHeight; }
        set {
            _ClipHeight = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// X position of the clipping area
    /// </summary>
    public float ClipX {
        get { return _ClipX; }
        set {
            _ClipX = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Y position of the clipping area
    /// </summary>
    public float ClipY {
        get { return _ClipY; }
        set {
            _ClipY = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// X position
    /// </summary>
    public float X {
        get { return _X; }
        set {
            _X = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Z position
    /// </summary>
    public float Z {
        get { return _Z; }
        set {
            _Z = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Y position
    /// </summary>
    public float Y {
        get { return _Y; }
        set {
            _Y = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// 2DDrawing Scale
    /// </summary>
    public float FitScaleX {
        get { return _FitScaleX; }
        set {
            _FitScaleX = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// 2DDrawing Scale
    /// </summary>
    public float FitScaleY {
        get { return _FitScaleY; }
        set {
            _FitScaleY = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Use a unique material for this item
    /// </summary>
    public bool IsUnique {
        get { return _IsUnique; }
        set {
            _IsUnique = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Fit to the bounds of the collider
    /// </summary>
    public bool FitToCollider {
        get { return _FitToCollider; }
        set {
            _FitToCollider = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Shader to use
    /// </summary>
    public Shader Shader {
        get {
            // Returns null when no shader with that name is loaded or included in the build.
            return Shader.Find(_ShaderName);
        }
        set {
            _ShaderName = value.name;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// Shadername to use, this items need unity shaders
    /// </summary>
    public string ShaderName {
        get { return _ShaderName; }
        set {
            _ShaderName = value;
            this.changed = true;
            this.enabled = true;
        }
    }

    /// <summary>
    /// JALRAVEX_Texture-String to use
    /// </summary>
    public string FrameName {
        get {
            if (Texture != null) return Texture.name;
            return string.Empty;
        }
        set {
            // Searches the atlas's Textures array by name and assigns through the Texture setter,
            // which triggers the rebuild. An unknown name or a missing atlas leaves everything as
            // it was.
            if (TextureAtlas != null) {
                for (int i = 0; i < TextureAtlas.Textures.Length; i++) {
                    if (TextureAtlas.Textures[i].name == value) {
                        Texture = TextureAtlas.Textures[i];
                        _FrameName = Texture.name;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Frame to use
    /// </summary>
    public int FrameNum {
        get {
            if (Texture == null) return 0;
            return Texture.Index;
        }
        set {
            // Goes through the Texture setter only when value is below the array length and the
            // frame actually differs, so setting the current frame again causes no rebuild.
            if (_TextureAtlas != null && _TextureAtlas.Textures.Length > value && Texture != _TextureAtlas.Textures[value])
                Texture = _TextureAtlas.Textures[value];
        }
    }

    public JALRAVEX_Textures Textures {
        get { return _Textures; }
        set {
            _Textures = value;
            this.changed = true;
            this.enabled = true;
        }
    }
    /// <summary>
    /// Texture Atlas
    /// </summary>
    public JALRAVEX_TextureAtlas TextureAtlas {
        get { return _TextureAtlas; }
        set {
            _TextureAtlas = value;
            if (_TextureAtlas != null) {
                _TextureAtlasName = _TextureAtlas.name;
            } else {
                _TextureAtlasName = string.Empty;
            }
            this.changed = true;
            this.enabled = true;
        }
    }
    /// <summary>
    /// JALRAVEX_Texture
    /// </summary>
    public JALRAVEX_Texture Texture {
        get { return _Texture; }
        set {
            _Texture = value;
            if (_Texture != null) {
                _FrameName = _Texture.name;
            } else {
                _FrameName = string.Empty;
            }
            this.changed = true;
            this.enabled = true;
        }
    }

    public string TextureName {
        get { return _TextureName; }
        set {
            _TextureName = value;
            this.changed = true;
            this.enabled = true;
        }
    }
    #endregion

    #region Main Code
    /// <summary>
    /// Runs once before the first Update. It only restores references and prepares the mesh,
    /// leaving the geometry to Update.
    /// </summary>
    void Start() {
        // Falls back to the Unlit/Transparent shader when the stored name does not resolve to a
        // shader.
        if (Shader == null) {
            Shader = Shader.Find("Unlit/Transparent");
        }

        // Each Start gives this object its own new mesh, so the sprite never edits a mesh shared
        // with another object; Update then reuses it.
        GetComponent<MeshFilter>().sharedMesh = new Mesh();
        // With an assigned atlas its name is refreshed; without one, the saved name is used to
        // look it up below.
        if (_TextureAtlas != null) _TextureAtlasName = _TextureAtlas.name;

        //search for the textureatlas if its not given
        if (_TextureAtlas == null && _TextureAtlasName != string.Empty) {
            // Assumes a JALRAVEX_Textures object exists in the scene; without one the loop below
            // throws.
            JALRAVEX_Textures SceneTextures = FindObjectOfType(typeof(JALRAVEX_Textures)) as JALRAVEX_Textures;
            foreach (JALRAVEX_TextureAtlas TexAtlas in SceneTextures.TextureAtlases) {
                if (TexAtlas.name == _TextureAtlasName) { _TextureAtlas = TexAtlas; break; }
            }
        }

        // The frame lookup runs after the atlas lookup because it searches inside the resolved
        // atlas.
        if (_Texture != null) _FrameName = _Texture.name;
        if (_Texture == null && _FrameName != string.Empty && _TextureAtlas != null) {
            foreach (JALRAVEX_Texture Tex in _TextureAtlas.Textures) {
                if (Tex.name == _FrameName) { _Texture = Tex; break; }
            }
        }
    }
    /// <summary>
    /// Shared by all sprites and holds only the latest failure, prefixed with the shader name.
    /// </summary>
    protected static string LastException = string.Empty;
    void Update() {
        try {
            // Rebuilds when a setter has run, on every editor frame, or on the first play frame.
            // Without both an atlas and a frame nothing happens, firstFrame stays true and the
            // check repeats each frame.
            if (this.changed || !Application.isPlaying || this.firstFrame == true) {
                if (_TextureAtlas != null && _Texture != null) {
                    // A zero fit scale counts as 1. These assignments go through the setters, but
                    // changed is cleared again at the end.
                    if (FitScaleX == 0) FitScaleX = 1;
                    if (FitScaleY == 0) FitScaleY = 1;

                    this.firstFrame = false;

                    float xPos = this.X;
                    float yPos = this.Y;
                    float xSize = this.Width;
                    float ySize = this.Height;

                    float xScale = transform.localScale.x;
                    float yScale = transform.localScale.y;
                    // Only the magnitude of the scale is used, so a mirrored transform does not
                    // mirror the quad's size.
                    if (xScale < 0) xScale *= -1;
                    if (yScale < 0) yScale *= -1;
                    // With useScale off, the divisions by xScale and yScale below have no effect.
                    if (useScale == false) { xScale = 1; yScale = 1; }

                    if (UseOriginalSize == true) {
                        // Example: UVW 0.25 with left and right margins of 0.1 gives 0.25 / 0.8 =
                        // 0.3125 of the page. On a 2048-wide page that is multiplied by 2048 /
                        // 1024 = 2, so with SizeFactor 1 xSize is 0.625. The margins then trim it
                        // back to the frame's visible part, and one unit equals 1024 texels.
                        xSize = ((((Texture.UVW / (1 - Texture.MarginLeft - Texture.MarginRight))) * SizeFactor)) * (TextureAtlas.TextureSizes[Texture.AtlasNumber].x / 1024);
                        ySize = ((((Texture.UVH / (1 - Texture.MarginTop - Texture.MarginBottom))) * SizeFactor)) * (TextureAtlas.TextureSizes[Texture.AtlasNumber].y / 1024);
                    } else {
                        if (FitToCollider == true && collider != null)
                        {
                            // Places the quad at the collider's lower-left corner in this object's
                            // local space, then centres the fitted quad on the collider.
                            xPos = (xPos * xScale) + collider.bounds.center.x - (collider.bounds.size.x / 2) - transform.position.x;
                            yPos = (yPos * yScale) + collider.bounds.center.y - (collider.bounds.size.y / 2) - transform.position.y;
                            xSize = (collider.bounds.size.x * FitScaleX);
                            ySize = (collider.bounds.size.y * FitScaleY);

                            // Example: collider width 2 and FitScaleX 1.5 give xSize 3, and xPos
                            // moves left by 0.5, so the quad overhangs the collider by 0.5 on each
                            // side.
                            xPos -= (xSize - collider.bounds.size.x) / 2;
                            yPos -= (ySize - collider.bounds.size.y) / 2;
                        }

                        if (KeepRatio == true) {
                            // Overrides any height set above, including a fitted one: Ratio 2 and
                            // xSize 3 give ySize 1.5.
                            ySize = (xSize / Texture.Ratio);
                        }
                    }

                    if (ShaderName == string.Empty) ShaderName = "Unlit/Transparent";
                    // Gets the cached material for the frame's atlas page and this shader name,
                    // with the page already bound to _TextureName. It is null when the frame's
                    // AtlasNumber has no page.
                    Material ShaderMaterial = _TextureAtlas.GetShaderMaterial(ShaderName, _TextureName, _Texture);

                    if (IsUnique == true && Application.isPlaying) {
                        this.renderer.material = ShaderMaterial;
                    } else {
                        // Outside the unique play-mode case, sprites on the same page with the
                        // same shader name all get the same cached material.
                        this.renderer.sharedMaterial = ShaderMaterial;
                    }

                    MeshFilter TmpMeshFilter = GetComponent<MeshFilter>();
                    Mesh QuadMesh = TmpMeshFilter.sharedMesh;
                    // A replacement mesh is attached to the filter only at the end of a successful
                    // rebuild.
                    if (QuadMesh == null)
                        QuadMesh = new Mesh();

                    if (FlipHorizontal == true) {
                        // Mirrors the position about the object's origin; the vertex order swap
                        // further down mirrors the image itself.
                        xPos = -xPos;
                    }

                    _ActualWidth = xSize;
                    _ActualHeight = ySize;

                    if (HorizontalAlignment == 1) {
                        // Example: xPos 0 and xSize 4 with centre alignment give xPos -2, so the
                        // quad spans -2 to 2 before margins.
                        xPos -= xSize / 2;
                    }
                    if (HorizontalAlignment == 2) {
                        xPos -= xSize;
                    }

                    if (VerticalAlignment == 1) {
                        yPos -= ySize / 2;
                    }
                    if (VerticalAlignment == 2) {
                        yPos -= ySize;
                    }

                    // vert1 is top left, vert2 top right, vert3 bottom left and vert4 bottom
                    // right. Width and height are divided by the absolute transform scale, but the
                    // position is not.
                    Vector3 vert1 = new Vector3(xPos, yPos + ySize / yScale, this.Z);
                    Vector3 vert2 = new Vector3(xPos + xSize / xScale, yPos + ySize / yScale, this.Z);
                    Vector3 vert3 = new Vector3(xPos, yPos, this.Z);
                    Vector3 vert4 = new Vector3(xPos + xSize / xScale, yPos, this.Z);
                    if (FlipHorizontal == true) {
                        // When flipped, the frame's left edge ends up on the right, so the left
                        // margin insets the right corners and the right margin insets the left
                        // ones.
                        vert1 = vert1 + new Vector3(Texture.MarginRight * xSize, -Texture.MarginTop * ySize);
                        vert2 = vert2 + new Vector3(-Texture.MarginLeft * xSize, -Texture.MarginTop * ySize);
                        vert3 = vert3 + new Vector3(Texture.MarginRight * xSize, Texture.MarginBottom * ySize);
                        vert4 = vert4 + new Vector3(-Texture.MarginLeft * xSize, Texture.MarginBottom * ySize);
                    } else {
                        // Each margin is a fraction of the full size: with xSize 4 and MarginLeft
                        // 0.1 the left corners move 0.4 inward.
                        vert1 = vert1 + new Vector3(Texture.MarginLeft * xSize, -Texture.MarginTop * ySize);
                        vert2 = vert2 + new Vector3(-Texture.MarginRight * xSize, -Texture.MarginTop * ySize);
                        vert3 = vert3 + new Vector3(Texture.MarginLeft * xSize, Texture.MarginBottom * ySize);
                        vert4 = vert4 + new Vector3(-Texture.MarginRight * xSize, Texture.MarginBottom * ySize);
                    }

                    if (ClipWidth != 1) {
                        float XSize = vert2.x - vert1.x;
                        // Keeps the left part: ClipWidth 0.5 on a 4-wide quad moves the right
                        // corners to 2 past the left ones. This matches the UVs below, which end
                        // at UVW × ClipWidth.
                        vert2.x = vert1.x + XSize * ClipWidth;
                        vert4.x = vert3.x + XSize * ClipWidth;
                    }
                    if (ClipHeight != 1) {
                        float YSize = vert1.y - vert3.y;
                        // Keeps the bottom part of the quad, since the top UVs end at UVH ×
                        // ClipHeight.
                        vert1.y = vert3.y + YSize * ClipHeight;
                        vert2.y = vert4.y + YSize * ClipHeight;
                    }

                    if (ClipX != 0) {
                        // Uses the width left after ClipWidth, so ClipX 0.25 on a quad clipped to
                        // 2 units moves the left edge 0.5 to the right.
                        float XSize = vert2.x - vert1.x; vert1.x += XSize * ClipX; vert3.x += XSize * ClipX;
                    }

                    if (ClipY != 0) {
                        // Raises the bottom edge by ClipY times the height left after ClipHeight.
                        float YSize = vert2.y - vert3.y; vert3.y += YSize * ClipY; vert4.y += YSize * ClipY;
                    }

                    if (FlipHorizontal == true) {
                        // Swapping the left and right vertices puts the left UVs on the right
                        // corners, which mirrors the image.
                        QuadMesh.vertices = new Vector3[] { vert2, vert1, vert4, vert3 };
                    } else {
                        QuadMesh.vertices = new Vector3[] { vert1, vert2, vert3, vert4 };
                    }

                    // The flipped vertex order reverses the winding, so each horizontal choice
                    // picks the index order that keeps the quad facing the same way. FlipNormals
                    // alone turns it to face the other way.
                    if (FlipNormals == true) {
                        if (FlipHorizontal == true) {
                            QuadMesh.triangles = new int[] { 0, 1, 2, 3, 2, 1 };
                        } else {
                            QuadMesh.triangles = new int[] { 2, 1, 0, 1, 2, 3 };
                        }
                    } else {
                        if (FlipHorizontal == true) {
                            QuadMesh.triangles = new int[] { 2, 1, 0, 1, 2, 3 };
                        } else {
                            QuadMesh.triangles = new int[] { 0, 1, 2, 3, 2, 1 };
                        }
                    }

                    float PPX = 0; float PPY = 0;
                    // Insets the UVs by one texel of the frame's atlas page to keep neighbouring
                    // frames from bleeding in.
                    if (PixelPerfect == true) { PPX = 1f / (TextureAtlas.TextureImages[Texture.AtlasNumber]).width; PPY = 1f / (TextureAtlas.TextureImages[Texture.AtlasNumber]).height; }

                    // UV entries line up with the vertex array. The left UVs get ClipX, the top
                    // UVs sit at UVY + UVH × ClipHeight and the bottom UVs at UVY + ClipY × UVH,
                    // each pulled in by the pixel-perfect inset.
                    QuadMesh.uv = new Vector2[] { 
                        new Vector2(Texture.UVX + (PPX) + ClipX * Texture.UVW, Texture.UVY - (PPY) + Texture.UVH * ClipHeight),
                        new Vector2(Texture.UVX - (PPX) + Texture.UVW * ClipWidth, Texture.UVY - (PPY) + Texture.UVH * ClipHeight),
                        new Vector2(Texture.UVX + (PPX) + ClipX * Texture.UVW, Texture.UVY + (PPY) + ClipY * Texture.UVH),
                        new Vector2(Texture.UVX - (PPX) + Texture.UVW * ClipWidth, Texture.UVY + (PPY) + ClipY * Texture.UVH)
                    };
                    // Bounds must be recomputed so culling uses the new extents; the normals
                    // follow the winding chosen above.
                    QuadMesh.RecalculateBounds();
                    QuadMesh.RecalculateNormals();
                    TmpMeshFilter.sharedMesh = QuadMesh;
                    this.changed = false;
                    // Disabling stops Update calls until a setter enables the component again.
                    if (Application.isPlaying) this.enabled = false;
                }
            }
        } catch (Exception e) {
            // The exception is swallowed and changed stays set, so the rebuild is tried again next
            // frame.
            LastException = ShaderName + "___" + e.ToString();
        }
    }
    #endregion
}
