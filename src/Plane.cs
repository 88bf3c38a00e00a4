/*
 * Generates a mesh in the editor for a rectangular tile of Width by Depth whose four corner
 * heights may differ, with optional walls along its four edges and optional square pillars outside
 * its four corners. Property setters store values and raise the Changed flag. Update runs only
 * while not playing, and when it sees the flag it calls Recalculate. Recalculate builds the top
 * surface and has AddWall and AddCorner append vertices and UVs to shared lists and return their
 * triangle indices. It then merges pieces that use the same material into one submesh each. In
 * play mode Start removes the component, and the last generated mesh stays on the MeshFilter.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ExecuteInEditMode lets Start and Update run in the editor. RequireComponent guarantees the
/// MeshFilter and MeshRenderer that Recalculate reads without a null check.
/// </summary>
[RequireComponent(typeof(MeshRenderer)), 
RequireComponent(typeof(MeshFilter)),
ExecuteInEditMode]
public class Plane : MonoBehaviour {


	/// <summary>
	/// Dirty flag. Every property setter sets it when the new value differs, and Recalculate clears
	/// it when it finishes.
	/// </summary>
	protected bool Changed = false;


	/// <summary>
	/// Selects how the top quad is triangulated in Recalculate: 0 and 1 use opposite diagonals and
	/// 2 uses a centre vertex. Any other value gives no top triangles.
	/// </summary>
	[SerializeField] protected int _PlaneType = 0;


	/// <summary>
	/// Corner modes: 1 builds a pillar at that corner in AddCorner, and any other value builds
	/// nothing.
	/// </summary>
	[SerializeField] protected int _Corner00 = 0;
	[SerializeField] protected int _Corner01 = 0;
	[SerializeField] protected int _Corner10 = 0;
	[SerializeField] protected int _Corner11 = 0;
	[SerializeField] protected Material _Corner00Material;
	[SerializeField] protected Material _Corner01Material;
	[SerializeField] protected Material _Corner10Material;
	[SerializeField] protected Material _Corner11Material;
	/// <summary>
	/// Side length of the pillar's square footprint.
	/// </summary>
	[SerializeField] protected float _CornerSize00 = 0;
	[SerializeField] protected float _CornerSize01 = 0;
	[SerializeField] protected float _CornerSize10 = 0;
	[SerializeField] protected float _CornerSize11 = 0;
	/// <summary>
	/// Added to the plane height at that corner to give the pillar's total height above y = 0.
	/// </summary>
	[SerializeField] protected float _CornerHeight00 = 0;
	[SerializeField] protected float _CornerHeight01 = 0;
	[SerializeField] protected float _CornerHeight10 = 0;
	[SerializeField] protected float _CornerHeight11 = 0;
	[SerializeField] protected Material _PlaneMaterial;


	/// <summary>
	/// Materials line up with the submesh order built in Recalculate: plane, walls 0 to 3, then
	/// corners 00, 01, 10, 11.
	/// </summary>
	[SerializeField] protected Material _Wall0Material;
	[SerializeField] protected Material _Wall1Material;
	[SerializeField] protected Material _Wall2Material;
	[SerializeField] protected Material _Wall3Material;


	/// <summary>
	/// Wall modes read by AddWall: 1 is a single vertical face, 2 is a thick wall with an outer
	/// face, a top cap and an inner face, and any other value builds nothing.
	/// </summary>
	[SerializeField] protected int _Wall0 = 0;
	[SerializeField] protected int _Wall1 = 0;
	[SerializeField] protected int _Wall2 = 0;
	[SerializeField] protected int _Wall3 = 0;
	/// <summary>
	/// Thickness of a mode 2 wall, measured outward from the plane edge.
	/// </summary>
	[SerializeField] protected float _WallSize0 = 0;
	[SerializeField] protected float _WallSize1 = 0;
	[SerializeField] protected float _WallSize2 = 0;
	[SerializeField] protected float _WallSize3 = 0;
	/// <summary>
	/// How far a mode 2 wall rises above the plane edge.
	/// </summary>
	[SerializeField] protected float _WallHeight0 = 0;
	[SerializeField] protected float _WallHeight1 = 0;
	[SerializeField] protected float _WallHeight2 = 0;
	[SerializeField] protected float _WallHeight3 = 0;


	/// <summary>
	/// Y of each plane corner. The first digit picks x (0 or Width) and the second picks z (0 or
	/// Depth), so Height10 sits at (Width, 0).
	/// </summary>
	[SerializeField] protected float _Height00 = 0;
	[SerializeField] protected float _Height01 = 0;
	[SerializeField] protected float _Height10 = 0;
	[SerializeField] protected float _Height11 = 0;


	[SerializeField] protected bool _CreateCollider = false;
	[SerializeField] protected bool _IsSlope = false;


	/// <summary>
	/// Footprint size along x and z. All walls and pillars are placed relative to it.
	/// </summary>
	[SerializeField] protected float _Width = 0;
	[SerializeField] protected float _Depth = 0;
	/// <summary>
	/// Texture repeats per world unit on the top face. It also scales the world-position UV offset.
	/// </summary>
	[SerializeField] protected float _UVScale = 0;

	/// <summary>
	/// Per-piece UV scales for pillars and walls. They default to 1 so UVs match world units.
	/// </summary>
	[SerializeField] protected float _Corner00UVScale = 1;
	[SerializeField] protected float _Corner01UVScale = 1;
	[SerializeField] protected float _Corner10UVScale = 1;
	[SerializeField] protected float _Corner11UVScale = 1;

	[SerializeField] protected float _Wall0UVScale = 1;
	[SerializeField] protected float _Wall1UVScale = 1;
	[SerializeField] protected float _Wall2UVScale = 1;
	[SerializeField] protected float _Wall3UVScale = 1;


	[SerializeField] protected Vector2 _UVOffset = Vector2.zero;




	/// <summary>
	/// Each property follows the same pattern: the value is always stored, but Changed is set only
	/// on a real change, so the mesh is rebuilt once on the next Update.
	/// </summary>
	public bool CreateCollider {
		get {
			return _CreateCollider;
		}
		set {
			if(_CreateCollider!=value)
			Changed = true;
			_CreateCollider = value;
		}
	}
	
	public float Width {
		get {
			return _Width;
		}
		set {
			if(_Width!=value)
			Changed = true;
			_Width = value;
		}
	}
	
	public float Depth {
		get {
			return _Depth;
		}
		set {
			if(_Depth!=value)
			Changed = true;
			_Depth = value;
		}
	}

	public int Wall0 {
		get {
			return _Wall0;
		}
		set {
			if(_Wall0!=value)
			Changed = true;
			_Wall0 = value;
		}
	}
	
	public int Wall1 {
		get {
			return _Wall1;
		}
		set {
			if(_Wall1!=value)
			Changed = true;
			_Wall1 = value;
		}
	}
	
	public int Wall2 {
		get {
			return _Wall2;
		}
		set {
			if(_Wall2!=value)
			Changed = true;
			_Wall2 = value;
		}
	}
	
	public int Wall3 {
		get {
			return _Wall3;
		}
		set {
			if(_Wall3!=value)
			Changed = true;
			_Wall3 = value;
		}
	}

	public float WallSize0 {
		get {
			return _WallSize0;
		}
		set {
			if(_WallSize0!=value)
			Changed = true;
			_WallSize0 = value;
		}
	}
	
	public float WallSize1 {
		get {
			return _WallSize1;
		}
		set {
			if(_WallSize1!=value)
			Changed = true;
			_WallSize1 = value;
		}
	}
	
	public float WallSize2 {
		get {
			return _WallSize2;
		}
		set {
			if(_WallSize2!=value)
			Changed = true;
			_WallSize2 = value;
		}
	}
	
	public float WallSize3 {
		get {
			return _WallSize3;
		}
		set {
			if(_WallSize3!=value)
			Changed = true;
			_WallSize3 = value;
		}
	}

	public float WallHeight0 {
		get {
			return _WallHeight0;
		}
		set {
			if(_WallHeight0!=value)
			Changed = true;
			_WallHeight0 = value;
		}
	}
	
	public float WallHeight1 {
		get {
			return _WallHeight1;
		}
		set {
			if(_WallHeight1!=value)
			Changed = true;
			_WallHeight1 = value;
		}
	}
	
	public float WallHeight2 {
		get {
			return _WallHeight2;
		}
		set {
			if(_WallHeight2!=value)
			Changed = true;
			_WallHeight2 = value;
		}
	}
	
	public float WallHeight3 {
		get {
			return _WallHeight3;
		}
		set {
			if(_WallHeight3!=value)
			Changed = true;
			_WallHeight3 = value;
		}
	}

	public int Corner00 {
		get {
			return _Corner00;
		}
		set {
			if(_Corner00!=value)
			Changed = true;
			_Corner00 = value;
		}
	}
	
	public int Corner10 {
		get {
			return _Corner10;
		}
		set {
			if(_Corner10!=value)
			Changed = true;
			_Corner10 = value;
		}
	}
	
	public int Corner01 {
		get {
			return _Corner01;
		}
		set {
			if(_Corner01!=value)
			Changed = true;
			_Corner01 = value;
		}
	}
	
	public int Corner11 {
		get {
			return _Corner11;
		}
		set {
			if(_Corner11!=value)
			Changed = true;
			_Corner11 = value;
		}
	}


	public int PlaneType {
		get {
			return _PlaneType;
		}
		set {
			if(_PlaneType!=value)
			Changed = true;
			_PlaneType = value;
		}
	}



	public float CornerSize00 {
		get {
			return _CornerSize00;
		}
		set {
			if(_CornerSize00!=value)
			Changed = true;
			_CornerSize00 = value;
		}
	}
	
	public float CornerSize10 {
		get {
			return _CornerSize10;
		}
		set {
			if(_CornerSize10!=value)
			Changed = true;
			_CornerSize10 = value;
		}
	}
	
	public float CornerSize01 {
		get {
			return _CornerSize01;
		}
		set {
			if(_CornerSize01!=value)
			Changed = true;
			_CornerSize01 = value;
		}
	}
	
	public float CornerSize11 {
		get {
			return _CornerSize11;
		}
		set {
			if(_CornerSize11!=value)
			Changed = true;
			_CornerSize11 = value;
		}
	}

	public float CornerHeight00 {
		get {
			return _CornerHeight00;
		}
		set {
			if(_CornerHeight00!=value)
			Changed = true;
			_CornerHeight00 = value;
		}
	}
	
	public float CornerHeight10 {
		get {
			return _CornerHeight10;
		}
		set {
			if(_CornerHeight10!=value)
			Changed = true;
			_CornerHeight10 = value;
		}
	}
	
	public float CornerHeight01 {
		get {
			return _CornerHeight01;
		}
		set {
			if(_CornerHeight01!=value)
			Changed = true;
			_CornerHeight01 = value;
		}
	}
	
	public float CornerHeight11 {
		get {
			return _CornerHeight11;
		}
		set {
			if(_CornerHeight11!=value)
			Changed = true;
			_CornerHeight11 = value;
		}
	}


	public float Height00 {
		get {
			return _Height00;
		}
		set {
			if(_Height00!=value)
			Changed = true;
			_Height00 = value;
		}
	}
	
	public float Height01 {
		get {
			return _Height01;
		}
		set {
			if(_Height01!=value)
			Changed = true;
			_Height01 = value;
		}
	}
	
	public float Height10 {
		get {
			return _Height10;
		}
		set {
			if(_Height10!=value)
			Changed = true;
			_Height10 = value;
		}
	}
	
	public float Height11 {
		get {
			return _Height11;
		}
		set {
			if(_Height11!=value)
			Changed = true;
			_Height11 = value;
		}
	}






	public float UVScale {
		get {
			return _UVScale;
		}
		set {
			if(_UVScale!=value)
			Changed = true;
			_UVScale = value;
		}
	}

	public float Wall0UVScale {
		get {
			return _Wall0UVScale;
		}
		set {
			if(_Wall0UVScale!=value)
			Changed = true;
			_Wall0UVScale = value;
		}
	}

	public float Wall1UVScale {
		get {
			return _Wall1UVScale;
		}
		set {
			if(_Wall1UVScale!=value)
			Changed = true;
			_Wall1UVScale = value;
		}
	}

	public float Wall2UVScale {
		get {
			return _Wall2UVScale;
		}
		set {
			if(_Wall2UVScale!=value)
			Changed = true;
			_Wall2UVScale = value;
		}
	}

	public float Wall3UVScale {
		get {
			return _Wall3UVScale;
		}
		set {
			if(_Wall3UVScale!=value)
			Changed = true;
			_Wall3UVScale = value;
		}
	}

	public Material Wall0Material {
		get {
			return _Wall0Material;
		}
		set {
			if(_Wall0Material!=value)
			Changed = true;
			_Wall0Material = value;
		}
	}
	
	public Material Wall1Material {
		get {
			return _Wall1Material;
		}
		set {
			if(_Wall1Material!=value)
			Changed = true;
			_Wall1Material = value;
		}
	}
	
	public Material Wall2Material {
		get {
			return _Wall2Material;
		}
		set {
			if(_Wall2Material!=value)
			Changed = true;
			_Wall2Material = value;
		}
	}
	
	public Material Wall3Material {
		get {
			return _Wall3Material;
		}
		set {
			if(_Wall3Material!=value)
			Changed = true;
			_Wall3Material = value;
		}
	}

	public float Corner00UVScale {
		get {
			return _Corner00UVScale;
		}
		set {
			if(_Corner00UVScale!=value)
			Changed = true;
			_Corner00UVScale = value;
		}
	}
	
	public float Corner01UVScale {
		get {
			return _Corner01UVScale;
		}
		set {
			if(_Corner01UVScale!=value)
			Changed = true;
			_Corner01UVScale = value;
		}
	}
	
	public float Corner10UVScale {
		get {
			return _Corner10UVScale;
		}
		set {
			if(_Corner10UVScale!=value)
			Changed = true;
			_Corner10UVScale = value;
		}
	}
	
	public float Corner11UVScale {
		get {
			return _Corner11UVScale;
		}
		set {
			if(_Corner11UVScale!=value)
			Changed = true;
			_Corner11UVScale = value;
		}
	}

	public Material Corner00Material {
		get {
			return _Corner00Material;
		}
		set {
			if(_Corner00Material!=value)
			Changed = true;
			_Corner00Material = value;
		}
	}
	
	public Material Corner01Material {
		get {
			return _Corner01Material;
		}
		set {
			if(_Corner01Material!=value)
			Changed = true;
			_Corner01Material = value;
		}
	}
	
	public Material Corner10Material {
		get {
			return _Corner10Material;
		}
		set {
			if(_Corner10Material!=value)
			Changed = true;
			_Corner10Material = value;
		}
	}
	
	public Material Corner11Material {
		get {
			return _Corner11Material;
		}
		set {
			if(_Corner11Material!=value)
			Changed = true;
			_Corner11Material = value;
		}
	}

	public Material PlaneMaterial {
		get {
			return _PlaneMaterial;
		}
		set {
			if(_PlaneMaterial!=value)
			Changed = true;
			_PlaneMaterial = value;
		}
	}

	public Vector2 UVOffset {
		get {
			return _UVOffset;
		}
		set {
			if(_UVOffset!=value)
			Changed = true;
			_UVOffset = value;
		}
	}
	




	/// <summary>
	/// In play mode the component removes itself, so no rebuilding happens at runtime. The mesh
	/// already on the MeshFilter is left as it is.
	/// </summary>
	void Start (){
		if(Application.isPlaying){
			Destroy (this);
		}
	}

	/// <summary>
	/// Appends the geometry for one edge to the shared lists and returns triangle indices that
	/// point into them. It returns an empty list when the wall mode is neither 1 nor 2.
	/// </summary>
	private List<int> AddWall(ref List<Vector3> vectors, ref List<Vector2> uv, int wallNum){
		// Footprint corners at ground level, going round the rectangle. Wall n runs from corner n
		// to corner n+1.
		Vector3 v0 = new Vector3(0,0,0);
		Vector3 v1 = new Vector3(Width, 0, 0);
		Vector3 v2 = new Vector3(Width, 0, Depth);
		Vector3 v3 = new Vector3(0,0,Depth);
		
		int wall = 0;
		int cohesion = 0;
		int opposite = 0;
		float wallSize = 0;
		float cohesionSize = 0;
		float oppositeSize = 0;
		
		Vector3 offset = Vector3.zero;
		Vector3 edgeEnd = Vector3.zero;
		
		float sideHeight = 0;
		float endHeight = 0;
		float uvScale = 1;
		float wallUp = 0;
		Quaternion rotation = Quaternion.identity;
		
		// Each wallNum chooses its edge, the plane heights at the edge's two ends and a rotation
		// facing outward. For example, wall 0 runs from (0,0,0) to (Width,0,0) with Height00 and
		// Height10 and faces -z.
		if(wallNum==0){
			uvScale = Wall0UVScale;
			wallUp = WallHeight0;
			sideHeight = Height00;
			endHeight = Height10;
			
			offset = v0;
			edgeEnd = v1;
			wall = Wall0;
			cohesion = Wall3;
			opposite = Wall1;
			wallSize = WallSize0;
			cohesionSize = WallSize3;
			oppositeSize = WallSize1;
			
			// The rotation turns local +z into the outward normal of this edge, so rotation *
			// (0,0,wallSize) pushes points away from the tile.
			rotation = Quaternion.LookRotation(new Vector3(0,0,-1));
		}
		if(wallNum==1){
			uvScale = Wall1UVScale;
			wallUp = WallHeight1;
			sideHeight = Height10;
			endHeight = Height11;
			
			offset = v1;
			edgeEnd = v2;
			wall = Wall1;
			cohesion = Wall0;
			opposite = Wall2;
			wallSize = WallSize1;
			cohesionSize = WallSize0;
			oppositeSize = WallSize2;
			
			rotation = Quaternion.LookRotation (new Vector3(1,0,0));
		}
		if(wallNum==2){
			uvScale = Wall2UVScale;
			wallUp = WallHeight2;
			sideHeight = Height11;
			endHeight = Height01;
			
			offset = v2;
			edgeEnd = v3;
			wall = Wall2;
			cohesion = Wall1;
			opposite = Wall3;
			wallSize = WallSize2;
			cohesionSize = WallSize1;
			oppositeSize = WallSize3;
			
			rotation = Quaternion.LookRotation (new Vector3(0,0,1));
		}
		if(wallNum==3){
			uvScale = Wall3UVScale;
			wallUp = WallHeight3;
			sideHeight = Height01;
			endHeight = Height00;
			
			offset = v3;
			edgeEnd = v0;
			wall = Wall3;
			cohesion = Wall2;
			opposite = Wall0;
			wallSize = WallSize3;
			cohesionSize = WallSize2;
			oppositeSize = WallSize0;
			
			rotation = Quaternion.LookRotation(new Vector3(-1,0,0));
		}
		
		// The s points are the edge at y = 0, and the e points are the same edge lifted to the
		// plane's corner heights.
		Vector3 v0s = offset;
		Vector3 v1s = edgeEnd;
		
		Vector3 v0e = offset+new Vector3(0,sideHeight,0);
		Vector3 v1e = edgeEnd+new Vector3(0,endHeight,0);
		
		Vector3 v0m = v0e + (rotation*new Vector3(0,0,1));
		Vector3 v1m = v1e + (rotation*new Vector3(0,0,1));


		
		List<int> res = new List<int>();
		// The returned indices must be offset by the vertices that are already in the list.
		int startCount = vectors.Count;
		
		// A single face reaching from the ground up to the tilted plane edge.
		if(wall==1){
			
			vectors.Add(v0s);
			vectors.Add(v1s);
			vectors.Add(v1e);
			vectors.Add(v0e);
			
			uv.Add(new Vector2(0,0));
			// U is the distance along the edge, given as x plus z deltas since one of them is
			// zero, and V is the rise. For example, wall 0 with Width 4 and uvScale 0.5 puts v1s
			// at u = 2.
			uv.Add(new Vector2((v1s.x-v0s.x)*uvScale+(v1s.z-v0s.z)*uvScale,(v1s.y-v0s.y)*uvScale));
			uv.Add(new Vector2((v1e.x-v0s.x)*uvScale+(v1e.z-v0s.z)*uvScale,(v1e.y-v0s.y)*uvScale));
			uv.Add(new Vector2((v0e.x-v0s.x)*uvScale+(v0e.z-v0s.z)*uvScale,(v0e.y-v0s.y)*uvScale));
			
			// The winding order decides which side is front-facing for rendering and for
			// RecalculateNormals.
			res.AddRange(new int[] { 
				startCount+2, startCount+1, startCount+0, 
				startCount+3, startCount+2, startCount+0 
			});
			
		} else if(wall==2) {
			
			// f points: 3 and 4 are the ground edge pushed outward by wallSize, 1 and 2 are that
			// outer edge raised to the plane height plus wallUp, 5 and 6 are the plane edge raised
			// by wallUp, and 7 and 8 are the plane edge itself.
			Vector3 v0f = rotation*new Vector3(0,0,wallSize);
			Vector3 v1f = v0e+v0f+new Vector3(0,wallUp,0);
			Vector3 v2f = v1e+v0f+new Vector3(0,wallUp,0);
			Vector3 v3f = v0s+v0f;
			Vector3 v4f = v1s+v0f;
			Vector3 v5f = v0e+new Vector3(0,wallUp,0);
			Vector3 v6f = v1e+new Vector3(0,wallUp,0);
			Vector3 v7f = v0e;
			Vector3 v8f = v1e;
			
			// Twelve vertices form three separate quads: outer face, top cap and inner face.
			// Shared corners are duplicated so each face gets its own UVs and unshared normals.
			vectors.Add(v3f);
			vectors.Add(v4f);
			vectors.Add(v2f);
			vectors.Add(v1f);
			vectors.Add(v2f);
			vectors.Add(v1f);
			vectors.Add(v6f);
			vectors.Add(v5f);
			vectors.Add(v6f);
			vectors.Add(v5f);
			vectors.Add(v8f);
			vectors.Add(v7f);
			
			uv.Add(new Vector2(0,0));
			uv.Add(new Vector2((v4f.x-v3f.x)*uvScale+(v4f.z-v3f.z)*uvScale,(v4f.y-v3f.y)*uvScale));
			uv.Add(new Vector2((v2f.x-v3f.x)*uvScale+(v2f.z-v3f.z)*uvScale,(v2f.y-v3f.y)*uvScale));
			uv.Add(new Vector2((v1f.x-v3f.x)*uvScale+(v1f.z-v3f.z)*uvScale,(v1f.y-v3f.y)*uvScale));
			
			// These reads only work because uv grows in step with vectors, so uv[startCount+k]
			// belongs to vertex startCount+k. The cap continues V past the outer face by the wall
			// thickness.
			uv.Add(uv[startCount+2]+new Vector2(0,wallSize*uvScale));
			uv.Add(uv[startCount+3]+new Vector2(0,wallSize*uvScale));
			
			uv.Add(uv[startCount+4]+new Vector2(0,wallUp*uvScale));
			uv.Add(uv[startCount+5]+new Vector2(0,wallUp*uvScale));
			
			// The inner face is mapped on its own, from V = 0 at the plane edge to wallUp*uvScale
			// at the top.
			uv.Add(new Vector2((v4f.x-v3f.x)*uvScale+(v4f.z-v3f.z)*uvScale,wallUp*uvScale));
			uv.Add(new Vector2(0,wallUp*uvScale));
			
			uv.Add(new Vector2((v4f.x-v3f.x)*uvScale+(v4f.z-v3f.z)*uvScale,0));
			uv.Add(new Vector2(0,0));
			
			// Outer face on 0 to 3, cap on 4 to 7, inner face on 8 to 11.
			res.AddRange(new int[] { 
				startCount+2, startCount+1, startCount+0,
				startCount+3, startCount+2, startCount+0,
				startCount+4, startCount+5, startCount+6,
				startCount+7, startCount+6, startCount+5,
				startCount+8, startCount+9, startCount+10,
				startCount+11, startCount+10, startCount+9
			});
			
		}
		
		return res;
	}

	/// <summary>
	/// Appends a square pillar for one corner when that corner's mode is 1, and otherwise returns
	/// an empty list.
	/// </summary>
	private List<int> AddCorner(ref List<Vector3> vectors, ref List<Vector2> uv, int cornerNum){
		Vector3 v0 = new Vector3(0,0,0);
		Vector3 v1 = new Vector3(Width, 0, 0);
		Vector3 v2 = new Vector3(Width, 0, Depth);
		Vector3 v3 = new Vector3(0,0,Depth);
		
		int corner = 0;
		float cornerSize = 0;
		float cornerHeight = 0;
		float zeroHeight = 0;
		float uvScale = 1;
		Vector3 offset = Vector3.zero;
		
		Quaternion rotation = Quaternion.identity;
		
		// The offset is the pillar's maximum-x, maximum-z corner, and the box extends cornerSize
		// back along -x and -z. Every pillar therefore lies diagonally outside its tile corner.
		if(cornerNum==0){
			offset = v0;
			corner = Corner00;
			cornerSize = CornerSize00;
			cornerHeight = CornerHeight00;
			zeroHeight = Height00;
			uvScale = Corner00UVScale;
		}
		if(cornerNum==1){
			corner = Corner01;
			cornerSize = CornerSize01;
			cornerHeight = CornerHeight01;
			zeroHeight = Height01;
			uvScale = Corner01UVScale;
			// Example: with Depth 10 and cornerSize 1, the offset is (0,0,11), so the pillar
			// covers x from -1 to 0 and z from 10 to 11.
			offset = v3 + new Vector3(0,0,cornerSize);
		}
		if(cornerNum==2){
			corner = Corner10;
			cornerSize = CornerSize10;
			cornerHeight = CornerHeight10;
			zeroHeight = Height10;
			uvScale = Corner10UVScale;
			offset = v1 + new Vector3(cornerSize,0,0);
		}
		if(cornerNum==3){
			corner = Corner11;
			cornerSize = CornerSize11;
			cornerHeight = CornerHeight11;
			zeroHeight = Height11;
			uvScale = Corner11UVScale;
			offset = v2 + new Vector3(cornerSize,0,cornerSize);
		}

		
		List<int> res = new List<int>();
		int startCount = vectors.Count;
		
		// Four ground vertices and four top vertices form the sides. There is no bottom face.
		if(corner==1){
			Vector3 v0s = offset + new Vector3(0,0,0);
			Vector3 v1s = offset + new Vector3(-cornerSize,0,0);
			Vector3 v2s = offset + new Vector3(0,0,-cornerSize);
			Vector3 v3s = offset + new Vector3(-cornerSize,0,-cornerSize);
			
			// The pillar rises from y = 0 to the plane height at its corner plus the extra corner
			// height.
			Vector3 v0e = v0s + new Vector3(0,zeroHeight+cornerHeight,0);
			Vector3 v1e = v1s + new Vector3(0,zeroHeight+cornerHeight,0);
			Vector3 v2e = v2s + new Vector3(0,zeroHeight+cornerHeight,0);
			Vector3 v3e = v3s + new Vector3(0,zeroHeight+cornerHeight,0);
			
			vectors.Add(v0s);
			vectors.Add(v2s);
			vectors.Add(v3s);
			vectors.Add(v1s);
			
			vectors.Add(v0e);
			vectors.Add(v2e);
			vectors.Add(v3e);
			vectors.Add(v1e);
			
			// The top ring is added a second time for the cap, so the cap has its own flat UVs.
			vectors.Add(v0e);
			vectors.Add(v2e);
			vectors.Add(v3e);
			vectors.Add(v1e);
			
			// Side U values follow the ring order as 0, s, 2s, s, and each ring vertex is shared
			// by two adjacent sides. For example, cornerSize 1 and uvScale 1 give U values of 0,
			// 1, 2, 1.
			uv.Add(new Vector2(0,0));
			uv.Add(new Vector2(cornerSize*uvScale,0));
			uv.Add(new Vector2(cornerSize*2*uvScale,0));
			uv.Add(new Vector2(cornerSize*uvScale,0));
			
			uv.Add(new Vector2(0,(zeroHeight+cornerHeight)*uvScale));
			uv.Add(new Vector2(cornerSize*uvScale,(zeroHeight+cornerHeight)*uvScale));
			uv.Add(new Vector2(cornerSize*2*uvScale,(zeroHeight+cornerHeight)*uvScale));
			uv.Add(new Vector2(cornerSize*uvScale,(zeroHeight+cornerHeight)*uvScale));
			
			uv.Add(new Vector2(0,0));
			uv.Add(new Vector2(0,cornerSize*uvScale));
			uv.Add(new Vector2(cornerSize*uvScale,cornerSize*uvScale));
			uv.Add(new Vector2(cornerSize*uvScale,0));
			
			// Four side quads use vertices 0 to 7, and the cap uses 8 to 11.
			res.AddRange(new int[] { 
				startCount+0, startCount+1,startCount+4, 
				startCount+5, startCount+4, startCount+1,
				startCount+1, startCount+2,startCount+5, 
				startCount+6, startCount+5, startCount+2,
				startCount+2, startCount+3,startCount+6, 
				startCount+7, startCount+6, startCount+3,
				startCount+3, startCount+0,startCount+7, 
				startCount+4, startCount+7, startCount+0,
				startCount+8, startCount+9,startCount+10, 
				startCount+8, startCount+10, startCount+11
			});
		}

		return res;
	}

	/// <summary>
	/// Rebuilds the whole mesh, its submeshes, the renderer materials and optionally the collider.
	/// It reuses the existing shared mesh object.
	/// </summary>
	private void Recalculate(){

		// Plane corners at their own heights. They are added below in the order v0, v1, v3, v2, so
		// indices 0 to 3 go round (0,0), (0,Depth), (Width,Depth), (Width,0).
		Vector3 v0 = new Vector3(0,Height00,0);
		Vector3 v1 = new Vector3(0,Height01,Depth);
		Vector3 v2 = new Vector3(Width, Height10, 0);
		Vector3 v3 = new Vector3(Width, Height11, Depth);

		MeshFilter mf = GetComponent<MeshFilter> ();
		// A new Mesh is created only the first time. After that the same mesh is cleared and
		// refilled.
		if(mf.sharedMesh==null) mf.sharedMesh = new Mesh();
		
		List<Vector3> vectors = new List<Vector3>();
		List<Vector2> uv = new List<Vector2>();
		List<List<int>> submesh = new List<List<int>> ();
		List<Material> materials = new List<Material>();
		
		
		List<int> triangles = new List<int>();

		
		Mesh mesh = mf.sharedMesh;
		
		// Clear removes old triangles so the new vertex count can differ from the previous one.
		mesh.Clear();
		vectors.AddRange(new Vector3[] {v0, v1, v3, v2});

		float width = Width;
		float depth = Depth;

		
		// The UV offset keeps the top texture continuous across neighbouring tiles. For example, x
		// = 3.5 with UVScale 0.5 gives 1.75 % 1 = 0.75. A negative x gives a negative remainder,
		// so x = -3.5 gives -0.75.
		Vector2 offset = new Vector2(transform.position.x*UVScale%1, transform.position.z*UVScale%1);

		uv.AddRange(new Vector2[] {
			offset,
			offset+new Vector2(0,UVScale*depth),
			offset+new Vector2(UVScale*width,UVScale*depth),
			offset+new Vector2(UVScale*width,0)
		});

		// Type 0 splits the quad along the diagonal from (0,0) to (Width,Depth).
		if(PlaneType==0) {
			



			triangles.AddRange( 
			            new int[] { 
				0, 1, 2,
				0, 2, 3
			} );
		} else if(PlaneType==1) {



			// Type 1 splits the quad along the other diagonal, from (0,Depth) to (Width,0).
			triangles.AddRange( 
			            new int[] { 
				0, 1, 3,
				1 ,2, 3
			} );
		} else if(PlaneType==2) {


			// The centre lies at the middle of the footprint, and its height is the mean of the
			// four corners. For example, heights 0, 0, 2 and 2 give y = 1.
			Vector3 center = v0 + (v3-v0)/2;
			
			center.y = (Height00+Height01+Height10+Height11)/4;
			vectors.Add(center);
			uv.Add(offset+new Vector2(UVScale*width/2,UVScale*depth/2));




			triangles.AddRange( 
			            new int[] { 
				0, 1, 4, 
				1, 2, 4,
				2, 3, 4, 
				3, 0, 4
			} );
		}
		
		// Submesh index 0 is the top surface, which matches materials[0].
		submesh.Add (triangles);
		
		
		// Walls and corners are appended in the same order as their materials below. Each call
		// sees the vertex count left by the one before.
		submesh.Add(AddWall(ref vectors, ref uv, 0));
		submesh.Add(AddWall(ref vectors, ref uv, 1));
		submesh.Add(AddWall(ref vectors, ref uv, 2));
		submesh.Add(AddWall(ref vectors, ref uv, 3));

		submesh.Add(AddCorner(ref vectors, ref uv, 0));
		submesh.Add(AddCorner(ref vectors, ref uv, 1));
		submesh.Add(AddCorner(ref vectors, ref uv, 2));
		submesh.Add(AddCorner(ref vectors, ref uv, 3));



		materials.Add (PlaneMaterial);
		materials.Add (Wall0Material);
		materials.Add (Wall1Material);
		materials.Add (Wall2Material);
		materials.Add (Wall3Material);

		materials.Add (Corner00Material);
		materials.Add (Corner01Material);
		materials.Add (Corner10Material);
		materials.Add (Corner11Material);

		// Maps the index of the first piece that uses a material to the merged triangle list for
		// that material.
		Dictionary<int, List<int>> mix = new Dictionary<int, List<int>>();

		List<int> newTriangles = new List<int>();
		int subMeshCount = 0;
		// Empty pieces are skipped. A piece whose material matches an earlier non-empty piece is
		// appended to that piece's list. For example, if plane, wall 0 and wall 2 share one
		// material, indices 0, 1 and 3 end up under key 0. The earliest match is always a key, so
		// the lookup cannot miss.
		for(int i=0; i<submesh.Count; i++){
			if(submesh[i].Count>0){
				int matchIndex = -1;
				for(int j=0; j<i; j++){
					if(i!=j && submesh[j].Count>0 && materials[i]==materials[j]){
						matchIndex = j;
						break;
					}
				}

				if(matchIndex==-1){
					mix.Add(i, submesh[i]);
					subMeshCount++;
				} else {
					mix[matchIndex].AddRange(submesh[i]);
				}

				newTriangles.AddRange(submesh[i]);
			}
		}


		// One submesh for each distinct material among the non-empty pieces, so it always equals
		// mix.Count.
		mesh.subMeshCount = subMeshCount;
		mesh.vertices = vectors.ToArray();
		mesh.uv = uv.ToArray();

		// The triangles and the material for each submesh are written at the same position subNum,
		// so they stay paired whatever order the dictionary yields.
		int subNum = 0;
		Material[] mats = new Material[mix.Count];
		foreach(KeyValuePair<int, List<int>> p in mix){
			mesh.SetTriangles(p.Value.ToArray(),subNum);
			mats[subNum] = materials[p.Key];
			subNum++;
		}
		
		// An existing collider that already has a mesh keeps it. A collider is added only if none
		// is present.
		if(CreateCollider==true){
			MeshCollider mc = GetComponent<MeshCollider>();
			if(mc==null) mc = gameObject.AddComponent<MeshCollider>();
			if(mc.sharedMesh==null)
				mc.sharedMesh = mesh;
		} else {
			MeshCollider mc = GetComponent<MeshCollider>();
			// DestroyImmediate is used because this runs in edit mode, where Destroy is not
			// allowed.
			if(mc!=null) DestroyImmediate(mc);
		}
		
		renderer.sharedMaterials = mats;
		// Normals are computed from the final triangles, so faces built from duplicated vertices
		// get their own normals.
		mesh.RecalculateBounds ();
		mesh.RecalculateNormals ();
		mf.sharedMesh = mesh;
		mf.sharedMesh.uv[0].y = offset.y;
		
		// Clearing the flag stops Update from rebuilding again until a setter changes a value.
		Changed = false;
	}




	/// <summary>
	/// Rebuilds only in the editor and only after a property setter has changed a value.
	/// </summary>
	void Update () {
		if(Application.isPlaying==false && (Changed==true)) {
			Recalculate();
		}

	}


}
