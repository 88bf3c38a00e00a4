// The Showcase, TestTrack and Editor scenes, and the rules they rest on (plane mesh, font, text, sprite, transitions).
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class ToolTests
{
	/// <summary>
	/// Puts a 0.1 s wait before each script, passes the edit flag to the interpreter and fails on
	/// exception or error lines.
	/// </summary>
	static string Run(string scene, string script, bool edit = false)
	{
		string o = PlayerRun.Script(scene, "wait 0.1\n" + script, null, edit);
		Assert.DoesNotContain("exception in", o);
		Assert.DoesNotContain("error:", o);
		return o;
	}

	[Fact]
	public void ShowcaseCyclesBusesOrbitsCameraAndCirclesLight()
	{
		// RightArrow brings Bus2 to the origin and Bus1 down to y -20; a 200 drag moves the camera
		// from (20, 5, 20) to (-25.6, 5, -12.0), the same height and about 28.3 from the axis both
		// times, and two LeftArrow taps bring Bus3 to the origin.
		string o = Run("Showcase", "tap RightArrow\nwhere Bus1\nwhere Bus2\nwhere \"Main Camera\"\ndrag Bus2 200\nwhere \"Main Camera\"\n"
			+ "get Light Transform.position.x\nwait 1\nget Light Transform.position.x\ntap LeftArrow\ntap LeftArrow\nwhere Bus3\nshow\n");
		Assert.Contains("Bus1 position (0.0, -20.0, 0.0)", o);
		Assert.Contains("Bus2 position (0.0, 0.0, 0.0)", o);
		Assert.Contains("Main Camera position (20.0, 5.0, 20.0)", o);
		Assert.Contains("Main Camera position (-25.6, 5.0, -12.0)", o);
		Assert.Contains("Bus3 position (0.0, 0.0, 0.0)", o);
		MatchCollection light = Regex.Matches(o, "Light Transform.position.x = (.*)");
		// The light's x must differ between reads a second apart, so it keeps moving without
		// input.
		Assert.NotEqual(light[0].Groups[1].Value, light[1].Groups[1].Value);
		Assert.Contains("gui \"Press left or right arrow key to circle through busses.\"\ngui \"Click and drag mouse to rotate camera.\"", o);
	}

	[Fact]
	public void TestTrackHandsOverBusesCyclesCamerasLiftsAndBoosts()
	{
		// The taps map the TestTrack keys; PageUp and PageDown move the player role between buses,
		// E rotates the camera, CarCameras Next steps through the fixed cameras, R lifts the bus
		// and LeftShift boosts torque.
		string o = Run("TestTrack", "tap A\ntap D\ntap W\ntap S\ntap Q\ntap E\ntap PageUp\nget Bus1 Bus.IsPlayer\nget Bus2 Bus.IsPlayer\nwhere \"Main Camera\"\n"
			+ "tap PageDown\ntap PageDown\nget Bus3 Bus.IsPlayer\nkey E down\nwait 0.5\nkey E up\nwhere \"Main Camera\"\n"
			+ "get FixedCam1 Camera.enabled\nsend CarCameras Next\nwait 0.1\nget FixedCam1 Camera.enabled\nget FixedCam2 Camera.enabled\n"
			+ "send CarCameras Next\nsend CarCameras Next\nwait 0.1\nget FixedCam1 Camera.enabled\n"
			+ "set MirrorRear Camera.enabled true\nwait 0.1\nget MirrorRear Camera.projectionMatrix.m00\nget MirrorLeft Camera.projectionMatrix.m00\n"
			+ "fps 50\ntap R\nget Bus3/Body Transform.position.y\nget Bus1/Body Transform.position.y\ncount Box(Clone)\n"
			+ "wheels on 100\nkey W down\nwait 0.5\nget Bus3/Body/Pivot_RL WheelCollider.motorTorque\nkey LeftShift down\nwait 0.1\nget Bus3/Body/Pivot_RL WheelCollider.motorTorque\n");
		Assert.Contains("log: RotateCameraRight _ ", o);
		Assert.Contains("Bus1 Bus.IsPlayer = False\nBus2 Bus.IsPlayer = True\nMain Camera position (10.0, 5.0, -12.0)", o);
		Assert.Contains("Bus3 Bus.IsPlayer = True", o);
		Assert.Contains("Main Camera position (11.5, 5.0, -8.5) rotation (22.6, 45.0, 0.0)", o);
		// FixedCam1 is active again after three Next messages, and another camera after one, so
		// the cycle holds three entries.
		Assert.Contains("FixedCam1 Camera.enabled = True\nFixedCam1 Camera.enabled = False\nFixedCam2 Camera.enabled = True\nFixedCam1 Camera.enabled = True", o);
		// The rear mirror's m00 is the left mirror's negated, which mirrors its image left to
		// right.
		Assert.Contains("MirrorRear Camera.projectionMatrix.m00 = -0.9742786\nMirrorLeft Camera.projectionMatrix.m00 = 0.9742786", o);
		// R lifts the player bus Bus3 from 1.5 to 6.5 while Bus1 stays at 1.5, and 14 boxes are
		// spawned.
		Assert.Contains("Bus3/Body Transform.position.y = 6.5\nBus1/Body Transform.position.y = 1.5", o);
		Assert.Contains("Box(Clone) 14", o);
		// LeftShift multiplies rear motor torque by five, from 2700 to 13500.
		Assert.Contains("motorTorque = 2700\nBus3/Body/Pivot_RL WheelCollider.motorTorque = 13500", o);
	}

	[Fact]
	public void EditorToolsRebuildPlaneSnapObjectsAndShowRawFog()
	{
		// Plane width 4, depth 3 and Height11 1 give bounds of 4 × 1 × 3; Block moved to (5.5,
		// 2.9, 7.9) ends at (5.0, 2.5, 6.0), lower on each axis, fog start 40 is written to
		// RenderSettings, and a later width of 6 reaches the collider mesh too.
		string o = Run("Editor", "set Plane Plane.CreateCollider true\nset Plane Plane.Width 4\nset Plane Plane.Depth 3\nset Plane Plane.Height11 1\nwait 0.1\n"
			+ "get Plane MeshFilter.sharedMesh.bounds.size\nwhere Block\nget Dollar Transform.position.y\nmove Block 5.5 2.9 7.9\nmove Dollar 20 9 0\n"
			+ "set Fog Fog.FogStart 40\nwait 0.1\nwhere Block\nget Dollar Transform.position.y\nget \"Main Camera\" Camera.farClipPlane\n"
			+ "set Plane Plane.Width 6\nwait 0.1\nget Plane MeshCollider.sharedMesh.bounds.size\n", true);
		Assert.Contains("bounds.size = (4.0, 1.0, 3.0)", o);
		Assert.Contains("Block position (2.0, 1.0, -2.0)", o);
		Assert.Contains("Block position (5.0, 2.5, 6.0)", o);
		// Counting pieces after the split asserts the Dollar height 1.25 is printed twice, so
		// moving it to y 9 leaves its y unchanged.
		Assert.Equal(2, o.Split("Dollar Transform.position.y = 1.25\n").Length - 1);
		// The camera's far clip of 90 matches the fog end distance asserted below.
		Assert.Contains("farClipPlane = 90", o);
		Assert.Contains("MeshCollider.sharedMesh.bounds.size = (6.0, 1.0, 3.0)", o);
		Assert.Equal(40, RenderSettings.fogStartDistance);
		Assert.Equal(90, RenderSettings.fogEndDistance);
	}

	[Fact]
	public void FontTextsFpsAndTextSideLabels()
	{
		// Size 10 is replaced by the descriptor's 32 when it is parsed again; the font has 256
		// characters, and character 65 kerns -2 before 86.
		string o = Run("Editor", "set Font BitmapFont.Size 10\nsend Font ParseDescriptor\nget Font BitmapFont.Size\nget Font BitmapFont.LineHeight\n"
			+ "get Font BitmapFont.Characters.Count\nget Font BitmapFont.Characters.65.Kernings.86\nget Title MeshFilter.sharedMesh.vertices.Length\n"
			+ "get Badge Transform.localPosition.x\nset Title BitmapText.Text Hi\u20ac\nwait 0.5\nget Title MeshFilter.sharedMesh.vertices.Length\n"
			+ "get Badge Transform.localPosition.x\nshow\n");
		Assert.Contains("Size = 32\nFont BitmapFont.LineHeight = 32\nFont BitmapFont.Characters.Count = 256\nFont BitmapFont.Characters.65.Kernings.86 = -2", o);
		// 44 vertices are four per quad for 11 quads, and after the text becomes Hi€ there are 12,
		// four for each of its three characters.
		Assert.Contains("vertices.Length = 44\nBadge Transform.localPosition.x = 3.29375", o);
		// The Badge's x drops from 3.29375 to 0.7625 along with the shorter text, so its place
		// follows the text width.
		Assert.Contains("vertices.Length = 12\nBadge Transform.localPosition.x = 0.7625", o);
		Assert.Matches("text GUI Camera/FPS \"(59|60)FPS\"", o);
	}

	[Fact]
	public void SpritesFollowFramesAtlasCachesMaterialsAndElementsPinToSides()
	{
		// HorizontalAlignment 1 and VerticalAlignment 2 move the 3.2 by 1 quad from x 0.4 to 3.6,
		// y 0.5 to 1.5 onto x -1.6 to 1.6, y -1.5 to -0.5.
		string o = Run("Editor", "get Sprite MeshFilter.sharedMesh.vertices\nset Sprite JALRAVEX_Sprite.HorizontalAlignment 1\n"
			+ "set Sprite JALRAVEX_Sprite.VerticalAlignment 2\nwait 0.1\nget Sprite MeshFilter.sharedMesh.vertices\n"
			 + "get Atlas JALRAVEX_TextureAtlas.Materials.0.Count\nsend Atlas GetNames\nget Pin Transform.position\n"
			+ "set \"GUI Camera\" Camera.orthographic false\nmove Pin 0 -4 0\nwait 0.1\nget Pin Transform.position\n");
		Assert.Contains("[(0.4, 1.5, 0.0), (3.6, 1.5, 0.0), (0.4, 0.5, 0.0), (3.6, 0.5, 0.0)]", o);
		Assert.Contains("[(-1.6, -0.5, 0.0), (1.6, -0.5, 0.0), (-1.6, -1.5, 0.0), (1.6, -1.5, 0.0)]", o);
		Assert.Contains("Materials.0.Count = 1", o);
		Assert.Contains("\"Star\", \"Frame\"]", o);
		// In the orthographic GUI camera the Pin sits at x 92.1, z -10; with a perspective camera
		// and the pin moved to y -4 it sits at x 90.7, z 0.
		Assert.Contains("Pin Transform.position = (92.1, -4.0, -10.0)", o);
		Assert.Contains("Pin Transform.position = (90.7, -4.0, 0.0)", o);
		// GetShaderMaterial keeps one material per shader and page: the same call returns the same
		// instance, the Pin renderer already uses it, and Diffuse gives a different one.
		Material m = Assets.Atlas.GetShaderMaterial("Unlit/Transparent", "_MainTex", 0);
		Assert.Same(m, Assets.Atlas.GetShaderMaterial("Unlit/Transparent", "_MainTex", 0));
		Assert.Same(m, GameObject.Find("Pin").GetComponent<MeshRenderer>().sharedMaterial);
		Assert.NotSame(m, Assets.Atlas.GetShaderMaterial("Diffuse", "_MainTex", 0));
		// After page 0's image is replaced, a request with an empty property name still gives a
		// material whose _MainTex is the new page.
		Texture2D page = new Texture2D(2048, 2048);
		Assets.Atlas.TextureImages[0] = page;
		Assert.Same(page, Assets.Atlas.GetShaderMaterial("Unlit/Transparent", "", 0).GetTexture("_MainTex"));
	}

	[Fact]
	public void PlaneWallAndCornerTypesAddGeometryAndSameMaterialsMerge()
	{
		// The bare floor has 4 vertices; two type-1 walls raise it to 12 with a second submesh,
		// and wall types 2 and 5 plus corner 1 reach 36 vertices with four materials: Floor, Wall,
		// Fence and Post.
		string o = Run("Editor", "get Plane MeshFilter.sharedMesh.vertices.Length\nset Plane Plane.Wall0 1\nset Plane Plane.Wall1 1\nwait 0.1\n"
			+ "get Plane MeshFilter.sharedMesh.vertices.Length\nget Plane MeshFilter.sharedMesh.subMeshCount\nset Plane Plane.Wall2 2\nset Plane Plane.Wall3 5\n"
			+ "set Plane Plane.Corner11 1\nwait 0.1\nget Plane MeshFilter.sharedMesh.vertices.Length\nget Plane MeshRenderer.sharedMaterials\n", true);
		Assert.Contains("vertices.Length = 4\n", o);
		Assert.Contains("vertices.Length = 12\nPlane MeshFilter.sharedMesh.subMeshCount = 2", o);
		Assert.Contains("vertices.Length = 36\nPlane MeshRenderer.sharedMaterials = [Floor (Material), Wall (Material), Fence (Material), Post (Material)]", o);
	}

	[Fact]
	public void FontParsesInfoCommonCharAndKerningLines()
	{
		BitmapFont f = new GameObject("F").AddComponent<BitmapFont>();
		// padding=1,2,3,4 is read as top 1, right 2, bottom 3, left 4; Characters.Count comes out
		// at 66, one more than the only id, 65.
		f.Descriptor = "info face=\"My Font\" size=20 bold=1 italic=0 padding=1,2,3,4 spacing=1,2 outline=0\r\n"
			+ "common lineHeight=24 base=18 scaleW=256 scaleH=128 pages=1\r\npage id=0 file=\"my.png\"\r\nchars count=1\r\n"
			+ "char id=65 x=10 y=20 width=8 height=12 xoffset=-1 yoffset=3 xadvance=9 page=0 chnl=15\r\n"
			+ "kernings count=1\r\nkerning first=65 second=66 amount=-3\r\n";
		f.ParseDescriptor();
		Assert.Equal(("My Font", 20, true, false, 4, 2, 1, 3), (f.Name, f.Size, f.Bold, f.Italic, f.Padding.left, f.Padding.right, f.Padding.top, f.Padding.bottom));
		Assert.Equal((new Vector2(1, 2), 24, 18, new Vector2(256, 128), "my.png"), (f.Spacing, f.LineHeight, f.Base, f.TextureSize, f.TextureName));
		BitmapFontCharacter a = f.Characters[65];
		Assert.Equal((66, new Vector2(10, 20), new Vector2(8, 12), new Vector2(-1, 3), 9), (f.Characters.Count, a.Position, a.Size, a.Offset, a.XAdvance));
		Assert.Equal(-3, a.Kernings[66]);
	}

	[Fact]
	public void TextMeasuresAdvancesAndAlignsWithKerning()
	{
		// "Title" is 3.09375 wide, so centring puts its first vertex at half of that, -1.546875,
		// and right alignment at -3.09375; "AV" with kerning is 0.5625 wide, and its second glyph
		// begins at 0.25.
		string o = Run("Editor", "get Title BitmapText.Width\nget Title MeshFilter.sharedMesh.vertices.0.x\nset Title BitmapText.horizontalAlignment 1\nwait 0.1\n"
			+ "get Title MeshFilter.sharedMesh.vertices.0.x\nset Title BitmapText.horizontalAlignment 2\nset Title BitmapText.Text AV\nwait 0.1\n"
			+ "get Title BitmapText.Width\nget Title MeshFilter.sharedMesh.vertices.4.x\n", true);
		Assert.Contains("Width = 3.09375\nTitle MeshFilter.sharedMesh.vertices.0.x = -1.546875\n", o);
		Assert.Contains("vertices.0.x = -3.09375\n", o);
		Assert.Contains("Width = 0.5625\nTitle MeshFilter.sharedMesh.vertices.4.x = 0.25\n", o);
	}

	[Fact]
	public void SpriteClipsByFractionsOfItsInsetQuad()
	{
		// ClipWidth and ClipHeight 0.5 with ClipX 0.25 and ClipY 0.5 cut the quad to x 0.8 to 2.0
		// and y 0.8 to 1.0; _X 1 moves it 1 to the right.
		string o = Run("Editor", "set Sprite JALRAVEX_Sprite.ClipWidth 0.5\nset Sprite JALRAVEX_Sprite.ClipHeight 0.5\nset Sprite JALRAVEX_Sprite.ClipX 0.25\n"
			+ "set Sprite JALRAVEX_Sprite.ClipY 0.5\nwait 0.1\nget Sprite MeshFilter.sharedMesh.vertices\nset Sprite JALRAVEX_Sprite._X 1\nwait 0.1\nget Sprite MeshFilter.sharedMesh.vertices\n", true);
		Assert.Contains("[(0.8, 1.0, 0.0), (2.0, 1.0, 0.0), (0.8, 0.8, 0.0), (2.0, 0.8, 0.0)]", o);
		Assert.Contains("[(1.8, 1.0, 0.0), (3.0, 1.0, 0.0), (1.8, 0.8, 0.0), (3.0, 0.8, 0.0)]", o);
	}

	[Fact]
	public void TransitionsRunFromZeroToOne()
	{
		// For each of types 0 to 11, ease-in and ease-out must start within 0.005 of 0 and end
		// within 0.005 of 1, and ease-in-out must be at 0.5 at the midpoint.
		for (int type = 0; type <= 11; type++)
		{
			Assert.InRange(new Transition(type, Transition.EASEIN).GetValue(0), -0.005f, 0.005f);
			Assert.InRange(new Transition(type, Transition.EASEIN).GetValue(1), 0.995f, 1.005f);
			Assert.InRange(new Transition(type, Transition.EASEOUT).GetValue(0), -0.005f, 0.005f);
			Assert.InRange(new Transition(type, Transition.EASEOUT).GetValue(1), 0.995f, 1.005f);
			Assert.InRange(new Transition(type, Transition.EASEINOUT).GetValue(0.5f), 0.495f, 0.505f);
			Assert.InRange(new Transition(type, Transition.EASEINOUT).GetValue(1), 0.995f, 1.005f);
		}
		// A curve from (0, 0) to (1, 0.5) gives exactly 0.25 at its midpoint.
		Assert.Equal(0.25f, new Transition(new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0.5f))).GetValue(0.5f));
	}
}
