// Stand-in for the Unity 4 engine: Transform with parent/child maths.
using System.Collections.Generic;

namespace UnityEngine {

public class Transform : Component {
	public Vector3 localPosition;
	public Quaternion localRotation = Quaternion.identity;
	public Vector3 localScale = Vector3.one;
	internal Transform par;
	internal List<Transform> kids = new List<Transform>();

	public Transform parent {
		get => par;
		set {
			Vector3 p = position, s = lossyScale;
			Quaternion r = rotation;
			if (par != null) par.kids.Remove(this);
			par = value;
			if (par != null) par.kids.Add(this);
			position = p;
			rotation = r;
			if (par == null) localScale = s;
			else {
				Vector3 ps = par.lossyScale;
				if (ps.x != 0 && ps.y != 0 && ps.z != 0) localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
			Engine.RefreshTree(gameObject);
		}
	}
	public Vector3 position {
		get => par == null ? localPosition : par.TransformPoint(localPosition);
		set => localPosition = par == null ? value : par.InverseTransformPoint(value);
	}
	public Quaternion rotation {
		get => par == null ? localRotation : par.rotation * localRotation;
		set => localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value;
	}
	/// <summary>
	/// lossyScale here multiplies scales axis by axis and ignores the rotations between levels,
	/// while Unity derives it from the world matrix, so under rotated parents with unequal scales
	/// the two can differ.
	/// </summary>
	public Vector3 lossyScale => par == null ? localScale : Vector3.Scale(par.lossyScale, localScale);
	public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
	public Vector3 forward => rotation * Vector3.forward;
	public Vector3 up => rotation * Vector3.up;
	public Vector3 right => rotation * Vector3.right;

	public Vector3 TransformPoint(Vector3 p) {
		p = localRotation * Vector3.Scale(localScale, p) + localPosition;
		return par == null ? p : par.TransformPoint(p);
	}
	public Vector3 InverseTransformPoint(Vector3 p) {
		if (par != null) p = par.InverseTransformPoint(p);
		p = Quaternion.Inverse(localRotation) * (p - localPosition);
		return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
	}
	static float Div(float a, float b) => b == 0 ? 0 : a / b;

	public int childCount => kids.Count;
	public Transform GetChild(int index) => kids[index];
	public Transform FindChild(string name) => Find(name);
	public Transform Find(string name) {
		Transform t = this;
		foreach (string part in name.Split('/')) {
			Transform found = null;
			foreach (Transform k in t.kids) if (k.name == part) { found = k; break; }
			if (found == null) return null;
			t = found;
		}
		return t;
	}
}
}
