// Stand-in for the Unity 4 engine: renderers, meshes, materials, textures, cameras, lights, physics, audio, particles.
using System;
using System.Collections.Generic;

namespace UnityEngine {

public class Renderer : Component {
	Material[] mats = new Material[0];
	Material own;
	public bool enabled { get => en; set => en = value; }
	public Material sharedMaterial {
		get => mats.Length > 0 ? mats[0] : null;
		set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; }
	}
	public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
	public Material material {
		get {
			Material m = sharedMaterial;
			if (m == null || m == own) return m;
			return sharedMaterial = own = new Material(m) { name = m.name + " (Instance)" };
		}
		set => sharedMaterial = own = value;
	}
	public Material[] materials { get { _ = material; return sharedMaterials; } set => sharedMaterials = value; }
	internal override void Cloned() => own = null;
}

public class MeshRenderer : Renderer { }

public class MeshFilter : Component {
	bool owned;
	public Mesh sharedMesh;
	public Mesh mesh {
		get {
			if (sharedMesh == null) sharedMesh = new Mesh();
			else if (!owned) sharedMesh = new Mesh(sharedMesh);
			owned = true;
			return sharedMesh;
		}
		set { sharedMesh = value; owned = true; }
	}
	internal override void Cloned() => owned = false;
}

public class Shader : Object {
	static Dictionary<string, Shader> cache = new Dictionary<string, Shader>();
	/// <summary>
	/// In this stub, any non-empty name yields a shader, cached so the same name returns the same
	/// object. Unity's Shader.Find returns null for a shader it lacks. A null or empty name gives
	/// null here.
	/// </summary>
	public static Shader Find(string name) {
		if (string.IsNullOrEmpty(name)) return null;
		if (!cache.TryGetValue(name, out Shader s)) cache[name] = s = new Shader { name = name };
		return s;
	}
}

public class Material : Object {
	public Shader shader;
	Dictionary<string, Color> colors = new Dictionary<string, Color>();
	Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
	public Material(Shader shader) { this.shader = shader; }
	public Material(Material source) {
		name = source.name;
		shader = source.shader;
		colors = new Dictionary<string, Color>(source.colors);
		textures = new Dictionary<string, Texture>(source.textures);
	}
	public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
	public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
	public void SetColor(string name, Color value) => colors[name] = value;
	public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default(Color);
	public void SetTexture(string name, Texture value) => textures[name] = value;
	public Texture GetTexture(string name) => textures.TryGetValue(name, out Texture t) ? t : null;
}

public class Texture : Object {
	public int width, height;
}

public class Texture2D : Texture {
	public Texture2D(int width, int height) { this.width = width; this.height = height; }
}

public class Mesh : Object {
	Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
	Vector2[] _uv = new Vector2[0];
	Color[] _colors = new Color[0];
	List<int[]> subs = new List<int[]> { new int[0] };
	public Bounds bounds;
	public Mesh() { }
	internal Mesh(Mesh m) {
		name = m.name + " Instance";
		_vertices = m._vertices; _normals = m._normals; _uv = m._uv; _colors = m._colors;
		subs = new List<int[]>(m.subs);
		bounds = m.bounds;
	}
	public Vector3[] vertices { get => (Vector3[])_vertices.Clone(); set => _vertices = (Vector3[])value.Clone(); }
	public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = (Vector3[])value.Clone(); }
	public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = (Vector2[])value.Clone(); }
	public Color[] colors { get => (Color[])_colors.Clone(); set => _colors = (Color[])value.Clone(); }
	public int[] triangles {
		get { List<int> all = new List<int>(); foreach (int[] s in subs) all.AddRange(s); return all.ToArray(); }
		set { subs = new List<int[]> { (int[])value.Clone() }; }
	}
	public int subMeshCount {
		get => subs.Count;
		set { while (subs.Count < value) subs.Add(new int[0]); if (value > 0 && subs.Count > value) subs.RemoveRange(value, subs.Count - value); }
	}
	public void SetTriangles(int[] triangles, int submesh) {
		if (submesh >= subs.Count) subMeshCount = submesh + 1;
		subs[submesh] = (int[])triangles.Clone();
	}
	public int[] GetTriangles(int submesh) => (int[])subs[submesh].Clone();
	public void Clear() {
		_vertices = new Vector3[0]; _normals = new Vector3[0]; _uv = new Vector2[0]; _colors = new Color[0];
		subs = new List<int[]> { new int[0] };
		bounds = default(Bounds);
	}
	/// <summary>
	/// Sets every normal to the zero vector instead of computing them from the triangles as Unity
	/// does.
	/// </summary>
	public void RecalculateNormals() => _normals = new Vector3[_vertices.Length];
	public void RecalculateBounds() {
		bounds = new Bounds(_vertices.Length > 0 ? _vertices[0] : Vector3.zero, Vector3.zero);
		foreach (Vector3 v in _vertices) bounds.Encapsulate(v);
	}
	public void MarkDynamic() { }
}

public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

public class Camera : Behaviour {
	public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
	public bool orthographic;
	public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
	public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
	Matrix4x4? custom;
	public bool isOrthoGraphic { get => orthographic; set => orthographic = value; }
	public float pixelWidth => Screen.width;
	public float pixelHeight => Screen.height;
	public float aspect => pixelWidth / pixelHeight;
	public Matrix4x4 projectionMatrix {
		get {
			if (custom.HasValue) return custom.Value;
			float s = orthographicSize;
			return orthographic ? Matrix4x4.Ortho(-s * aspect, s * aspect, -s, s, nearClipPlane, farClipPlane)
				: Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
		}
		set => custom = value;
	}
	public Matrix4x4 worldToCameraMatrix =>
		Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
	public void ResetProjectionMatrix() => custom = null;
	public void ResetWorldToCameraMatrix() { }

	public Vector3 WorldToScreenPoint(Vector3 p) {
		Vector3 n = (projectionMatrix * worldToCameraMatrix).MultiplyPoint(p);
		return new Vector3((n.x + 1) / 2 * pixelWidth, (n.y + 1) / 2 * pixelHeight, -worldToCameraMatrix.MultiplyPoint3x4(p).z);
	}
	Vector3 Unproject(Vector3 s, float z) =>
		(projectionMatrix * worldToCameraMatrix).inverse.MultiplyPoint(new Vector3(s.x / pixelWidth * 2 - 1, s.y / pixelHeight * 2 - 1, z));
	public Ray ScreenPointToRay(Vector3 position) {
		Vector3 a = Unproject(position, -1);
		return new Ray(a, Unproject(position, 1) - a);
	}
	public Vector3 ScreenToWorldPoint(Vector3 position) {
		Vector3 a = Unproject(position, -1), b = Unproject(position, 1), c = transform.position, f = transform.forward;
		float da = Vector3.Dot(a - c, f), db = Vector3.Dot(b - c, f);
		return db == da ? a : a + (b - a) * ((position.z - da) / (db - da));
	}
}

public class Light : Behaviour {
	public float intensity = 1;
	public Color color = Color.white;
}

public class Rigidbody : Component {
	public Vector3 velocity, angularVelocity, centerOfMass;
	public float mass = 1;
	public bool useGravity = true, isKinematic;
	public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);
	/// <summary>
	/// The body is empty, so unlike Unity, the force changes neither velocity nor angularVelocity.
	/// </summary>
	public void AddForceAtPosition(Vector3 force, Vector3 position) { }
}

public class Collider : Component {
	public bool enabled { get => en; set => en = value; }
	public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
	internal Bounds Box(Vector3 center, Vector3 size) {
		Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
		for (int i = 0; i < 8; i++)
			b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size / 2, new Vector3(i % 2 * 2 - 1, i / 2 % 2 * 2 - 1, i / 4 * 2 - 1))));
		return b;
	}
	internal Bounds Sphere(Vector3 center, float radius) {
		Vector3 s = transform.lossyScale;
		float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
		return new Bounds(transform.TransformPoint(center), Vector3.one * (2 * r));
	}
}

public class BoxCollider : Collider {
	public Vector3 center, size = Vector3.one;
	public override Bounds bounds => Box(center, size);
}

public class SphereCollider : Collider {
	public Vector3 center;
	public float radius = 0.5f;
	public override Bounds bounds => Sphere(center, radius);
}

public class MeshCollider : Collider {
	public Mesh sharedMesh;
	public override Bounds bounds => sharedMesh == null ? base.bounds : Box(sharedMesh.bounds.center, sharedMesh.bounds.size);
}

public struct JointSpring { public float spring, damper, targetPosition; }
public struct WheelFrictionCurve { public float extremumSlip, extremumValue, asymptoteSlip, asymptoteValue, stiffness; }
public struct WheelHit { public Vector3 point; public Collider collider; }

public partial class WheelCollider : Collider {
	public Vector3 center;
	public float radius = 0.5f, suspensionDistance = 0.3f, mass = 1, motorTorque, steerAngle;
	public JointSpring suspensionSpring;
	public WheelFrictionCurve forwardFriction, sidewaysFriction;
	public bool isGrounded { get; private set; }
	public float rpm { get; private set; }
	public override Bounds bounds => Sphere(center, radius);
	/// <summary>
	/// isGrounded and rpm hold only what SetContact last stored. Unity computes both from its
	/// simulation and has no SetContact.
	/// </summary>
	public void SetContact(bool grounded, float rpm) { isGrounded = grounded; this.rpm = rpm; }
	public bool GetGroundHit(out WheelHit hit) {
		// The hit point is always the spot suspension plus radius below the wheel, with a null
		// collider, grounded or not.
		hit = new WheelHit { point = transform.position - transform.up * (suspensionDistance + radius) };
		return isGrounded;
	}
}

public struct RaycastHit {
	public Collider collider;
	public Vector3 point;
	public float distance;
}

public class Collision {
	public Collider collider;
}

public static class Physics {
	public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray.origin, ray.direction, out hit);
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(origin, direction, out hit, float.PositiveInfinity);
	/// <summary>
	/// Only each enabled collider's world-aligned bounds are tested, with no layer mask. Spheres
	/// and rotated boxes are therefore hit by their bounding box, not their exact shape as in
	/// Unity.
	/// </summary>
	public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance) {
		Ray ray = new Ray(origin, direction);
		hit = new RaycastHit { distance = float.PositiveInfinity };
		foreach (GameObject g in Engine.all) {
			if (g.dead || !g.activeInHierarchy) continue;
			foreach (Component c in g.comps) {
				if (!(c is Collider col) || !col.en) continue;
				Bounds b = col.bounds;
				Vector3 lo = b.min, hi = b.max;
				bool inside = origin.x > lo.x && origin.x < hi.x && origin.y > lo.y && origin.y < hi.y && origin.z > lo.z && origin.z < hi.z;
				if (!inside && b.IntersectRay(ray, out float d) && d <= maxDistance && d < hit.distance)
					hit = new RaycastHit { collider = col, point = ray.GetPoint(d), distance = d };
			}
		}
		return hit.collider != null;
	}
}

public class AudioClip : Object { }

public class AudioSource : Behaviour {
	public float volume = 1, pitch = 1, minDistance = 1, maxDistance = 500;
	public bool loop, isPlaying;
	public AudioClip clip;
	public void Play() => isPlaying = true;
	public void Stop() => isPlaying = false;
	/// <summary>
	/// Prints the clip name instead of playing a sound, and ignores position and volume.
	/// </summary>
	public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) =>
		Engine.Print("sound: " + (clip == null ? "" : clip.name));
}

public class ParticleSystem : Component {
	public bool isPlaying;
	public void Play() => isPlaying = true;
	public void Stop() => isPlaying = false;
	public void Simulate(float t, bool withChildren = true, bool restart = true) { }
}
}
