// Stand-in for Unity 4's value types: vectors, quaternions, matrices, rects, colours, bounds, rays, Mathf, Random, curves.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using static System.FormattableString;

namespace UnityEngine {

[Serializable]
public struct Vector2 {
	public float x, y;
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 zero => new Vector2(0, 0);
	public static Vector2 one => new Vector2(1, 1);
	public float magnitude => (float)Math.Sqrt(x * x + y * y);
	public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
	public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
	public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
	public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	public static Vector2 operator *(float d, Vector2 a) => new Vector2(a.x * d, a.y * d);
	public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
	public static bool operator ==(Vector2 a, Vector2 b) { Vector2 d = a - b; return d.x * d.x + d.y * d.y < 1e-10f; }
	public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
	public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	public override bool Equals(object o) => o is Vector2 v && x.Equals(v.x) && y.Equals(v.y);
	public override int GetHashCode() => HashCode.Combine(x, y);
	public override string ToString() => Invariant($"({x:F1}, {y:F1})");
}

[Serializable]
public struct Vector3 {
	public float x, y, z;
	public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
	public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
	public static Vector3 zero => new Vector3(0, 0, 0);
	public static Vector3 one => new Vector3(1, 1, 1);
	public static Vector3 up => new Vector3(0, 1, 0);
	public static Vector3 forward => new Vector3(0, 0, 1);
	public static Vector3 right => new Vector3(1, 0, 0);
	public float sqrMagnitude => x * x + y * y + z * z;
	public float magnitude => (float)Math.Sqrt(sqrMagnitude);
	public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
	public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
	public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
	public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
	public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
	public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
	public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
	public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
	public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
	public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
	public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
	public override bool Equals(object o) => o is Vector3 v && x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
	public override int GetHashCode() => HashCode.Combine(x, y, z);
	public override string ToString() => Invariant($"({x:F1}, {y:F1}, {z:F1})");
}

[Serializable]
public struct Quaternion {
	public float x, y, z, w;
	public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	public static Quaternion identity => new Quaternion(0, 0, 0, 1);
	public static Quaternion AngleAxis(float angle, Vector3 axis) {
		Vector3 n = axis.normalized;
		float h = angle * Mathf.Deg2Rad / 2, s = (float)Math.Sin(h);
		return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(h));
	}
	public static Quaternion Euler(float x, float y, float z) =>
		AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
	public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
	public static Quaternion Inverse(Quaternion q) {
		float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
		return n > 0 ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : q;
	}
	public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
	public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
		Vector3 f = forward.normalized;
		if (f.sqrMagnitude == 0) return identity;
		Vector3 r = Vector3.Cross(up, f);
		if (r.sqrMagnitude < 1e-10f) r = Vector3.Cross(Math.Abs(f.y) < .9f ? Vector3.up : new Vector3(0, 0, -f.y), f);
		r = r.normalized;
		Vector3 u = Vector3.Cross(f, r);
		return FromMatrix(r.x, u.x, f.x, r.y, u.y, f.y, r.z, u.z, f.z);
	}
	internal static Quaternion FromMatrix(float m00, float m01, float m02, float m10, float m11, float m12, float m20, float m21, float m22) {
		float t = m00 + m11 + m22, s;
		if (t > 0) { s = (float)Math.Sqrt(t + 1) * 2; return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, s / 4); }
		if (m00 > m11 && m00 > m22) { s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2; return new Quaternion(s / 4, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s); }
		if (m11 > m22) { s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2; return new Quaternion((m01 + m10) / s, s / 4, (m12 + m21) / s, (m02 - m20) / s); }
		s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
		return new Quaternion((m02 + m20) / s, (m12 + m21) / s, s / 4, (m10 - m01) / s);
	}
	public Vector3 eulerAngles {
		get {
			float m12 = 2 * (y * z - w * x), ex, ey, ez;
			if (Math.Abs(m12) < 0.99999f) {
				ex = (float)Math.Asin(-m12);
				ey = (float)Math.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
				ez = (float)Math.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
			} else {
				ex = m12 < 0 ? Mathf.PI / 2 : -Mathf.PI / 2;
				ey = (float)Math.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z));
				ez = 0;
			}
			return new Vector3(Wrap(ex * Mathf.Rad2Deg), Wrap(ey * Mathf.Rad2Deg), Wrap(ez * Mathf.Rad2Deg));
		}
	}
	static float Wrap(float a) { a %= 360; if (a < 0) a += 360; return a >= 360 ? 0 : a + 0; }
	public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
		a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
		a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
		a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
		a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
	public static Vector3 operator *(Quaternion q, Vector3 v) {
		Vector3 u = new Vector3(q.x, q.y, q.z), t = 2 * Vector3.Cross(u, v);
		return v + q.w * t + Vector3.Cross(u, t);
	}
	public static bool operator ==(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f;
	public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
	public override bool Equals(object o) => o is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
	public override int GetHashCode() => HashCode.Combine(x, y, z, w);
	public override string ToString() => Invariant($"({x:F1}, {y:F1}, {z:F1}, {w:F1})");
}

[Serializable]
public struct Matrix4x4 {
	public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;
	public float this[int row, int col] {
		get => Unsafe.Add(ref m00, row + col * 4);
		set => Unsafe.Add(ref m00, row + col * 4) = value;
	}
	public static Matrix4x4 identity => new Matrix4x4 { m00 = 1, m11 = 1, m22 = 1, m33 = 1 };
	public static Matrix4x4 Scale(Vector3 s) => new Matrix4x4 { m00 = s.x, m11 = s.y, m22 = s.z, m33 = 1 };
	public static Matrix4x4 TRS(Vector3 p, Quaternion q, Vector3 s) {
		Vector3 c0 = q * new Vector3(s.x, 0, 0), c1 = q * new Vector3(0, s.y, 0), c2 = q * new Vector3(0, 0, s.z);
		return new Matrix4x4 { m00 = c0.x, m10 = c0.y, m20 = c0.z, m01 = c1.x, m11 = c1.y, m21 = c1.z,
			m02 = c2.x, m12 = c2.y, m22 = c2.z, m03 = p.x, m13 = p.y, m23 = p.z, m33 = 1 };
	}
	public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float near, float far) =>
		new Matrix4x4 { m00 = 2 / (right - left), m11 = 2 / (top - bottom), m22 = -2 / (far - near),
			m03 = -(right + left) / (right - left), m13 = -(top + bottom) / (top - bottom), m23 = -(far + near) / (far - near), m33 = 1 };
	public static Matrix4x4 Perspective(float fov, float aspect, float near, float far) {
		float f = 1 / (float)Math.Tan(fov * Mathf.Deg2Rad / 2);
		return new Matrix4x4 { m00 = f / aspect, m11 = f, m22 = -(far + near) / (far - near), m23 = -2 * far * near / (far - near), m32 = -1 };
	}
	public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
		var r = new Matrix4x4();
		for (int i = 0; i < 4; i++)
			for (int j = 0; j < 4; j++)
				r[i, j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
		return r;
	}
	public Vector3 MultiplyPoint3x4(Vector3 v) => new Vector3(
		m00 * v.x + m01 * v.y + m02 * v.z + m03, m10 * v.x + m11 * v.y + m12 * v.z + m13, m20 * v.x + m21 * v.y + m22 * v.z + m23);
	public Vector3 MultiplyPoint(Vector3 v) => MultiplyPoint3x4(v) / (m30 * v.x + m31 * v.y + m32 * v.z + m33);
	public Vector3 MultiplyVector(Vector3 v) => new Vector3(
		m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
	public Matrix4x4 inverse {
		get {
			var a = new double[4, 8];
			for (int i = 0; i < 4; i++) { for (int j = 0; j < 4; j++) a[i, j] = this[i, j]; a[i, i + 4] = 1; }
			for (int c = 0; c < 4; c++) {
				int p = c;
				for (int i = c + 1; i < 4; i++) if (Math.Abs(a[i, c]) > Math.Abs(a[p, c])) p = i;
				if (a[p, c] == 0) return new Matrix4x4();
				for (int j = 0; j < 8; j++) (a[c, j], a[p, j]) = (a[p, j], a[c, j]);
				double d = a[c, c];
				for (int j = 0; j < 8; j++) a[c, j] /= d;
				for (int i = 0; i < 4; i++) {
					if (i == c) continue;
					double f = a[i, c];
					for (int j = 0; j < 8; j++) a[i, j] -= f * a[c, j];
				}
			}
			var r = new Matrix4x4();
			for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[i, j] = (float)a[i, j + 4];
			return r;
		}
	}
}

[Serializable]
public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public Vector2 position { get => new Vector2(x, y); set { x = value.x; y = value.y; } }
	public Vector2 size { get => new Vector2(width, height); set { width = value.x; height = value.y; } }
	/// <summary>
	/// xMin, xMax, yMin and yMax here are the smaller and larger of each edge pair, so a negative
	/// width or height is read as the mirrored span. In Unity, xMin is x and xMax is x + width
	/// whatever the sign, and the y edges work the same way.
	/// </summary>
	public float xMin => Math.Min(x, x + width);
	public float xMax => Math.Max(x, x + width);
	public float yMin => Math.Min(y, y + height);
	public float yMax => Math.Max(y, y + height);
	/// <summary>
	/// Because the edges are sorted, a rect with negative width or height still contains points
	/// here. Unity's Contains returns false for such a rect by default.
	/// </summary>
	public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
	public bool Contains(Vector3 p) => Contains((Vector2)p);
}

[Serializable]
public struct Color {
	public float r, g, b, a;
	public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	public Color(float r, float g, float b) : this(r, g, b, 1) { }
	public static Color white => new Color(1, 1, 1, 1);
	public static Color black => new Color(0, 0, 0, 1);
	public static Color clear => new Color(0, 0, 0, 0);
	public static bool operator ==(Color p, Color q) {
		float dr = p.r - q.r, dg = p.g - q.g, db = p.b - q.b, da = p.a - q.a;
		return dr * dr + dg * dg + db * db + da * da < 1e-10f;
	}
	public static bool operator !=(Color p, Color q) => !(p == q);
	public override bool Equals(object o) => o is Color c && r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
	public override int GetHashCode() => HashCode.Combine(r, g, b, a);
	public override string ToString() => Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
}

[Serializable]
public struct Bounds {
	public Vector3 center, extents;
	public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size / 2; }
	public Vector3 size { get => extents * 2; set => extents = value / 2; }
	public Vector3 min => center - extents;
	public Vector3 max => center + extents;
	public void Encapsulate(Vector3 p) {
		Vector3 lo = min, hi = max;
		lo = new Vector3(Math.Min(lo.x, p.x), Math.Min(lo.y, p.y), Math.Min(lo.z, p.z));
		hi = new Vector3(Math.Max(hi.x, p.x), Math.Max(hi.y, p.y), Math.Max(hi.z, p.z));
		center = (lo + hi) / 2; extents = (hi - lo) / 2;
	}
	public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
	public bool IntersectRay(Ray ray, out float distance) {
		float near = float.NegativeInfinity, far = float.PositiveInfinity;
		Vector3 lo = min, hi = max, o = ray.origin, d = ray.direction;
		distance = 0;
		for (int i = 0; i < 3; i++) {
			float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
			float l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
			if (Math.Abs(di) < 1e-12f) { if (oi < l || oi > h) return false; continue; }
			float t1 = (l - oi) / di, t2 = (h - oi) / di;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
		}
		if (far < Math.Max(near, 0)) return false;
		distance = Math.Max(near, 0);
		return true;
	}
}

[Serializable]
public struct Ray {
	public Vector3 origin, direction;
	public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	public Vector3 GetPoint(float distance) => origin + direction * distance;
}

[Serializable]
public struct Touch {
	/// <summary>
	/// Touch holds only fingerId and position in this stub. Unity's Touch also carries phase,
	/// deltaPosition, deltaTime, tapCount and more, none of which exist here.
	/// </summary>
	public int fingerId;
	public Vector2 position;
}

public static class Mathf {
	public const float PI = (float)Math.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI, Epsilon = float.Epsilon;
	public static float Sin(float f) => (float)Math.Sin(f);
	public static float Cos(float f) => (float)Math.Cos(f);
	public static float Acos(float f) => (float)Math.Acos(f);
	public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
	public static float Pow(float f, float p) => (float)Math.Pow(f, p);
	public static float Sqrt(float f) => (float)Math.Sqrt(f);
	public static float Abs(float f) => Math.Abs(f);
	public static float Min(float a, float b) => a < b ? a : b;
	public static float Max(float a, float b) => a > b ? a : b;
	public static int Min(int a, int b) => a < b ? a : b;
	public static int Max(int a, int b) => a > b ? a : b;
	public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
	public static float Clamp01(float v) => Clamp(v, 0, 1);
	public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
	public static int CeilToInt(float f) => (int)Math.Ceiling(f);
	public static int FloorToInt(float f) => (int)Math.Floor(f);
	public static int RoundToInt(float f) => (int)Math.Round(f);
	public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), Epsilon * 8);
}

public static class Random {
	static readonly System.Random rng = new System.Random();
	/// <summary>
	/// value comes from NextDouble, so it lies in [0, 1). Unity's Random.value can also return 1.
	/// </summary>
	public static float value => (float)rng.NextDouble();
	/// <summary>
	/// The float Range therefore never returns max, while Unity's float Range includes both ends.
	/// For example, Range(2, 4) gives 2 + v * 2 with v below 1, so always below 4.
	/// </summary>
	public static float Range(float min, float max) => min + value * (max - min);
	public static int Range(int min, int max) => min < max ? rng.Next(min, max) : min;
}

[Serializable]
public struct Keyframe {
	public float time, value;
	public Keyframe(float time, float value) { this.time = time; this.value = value; }
}

[Serializable]
public class AnimationCurve {
	List<Keyframe> list = new List<Keyframe>();
	public AnimationCurve() { }
	public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
	public Keyframe[] keys {
		get => list.ToArray();
		set { list = new List<Keyframe>(value); list.Sort((p, q) => p.time.CompareTo(q.time)); }
	}
	public int length => list.Count;
	/// <summary>
	/// AddKey inserts after any keys with an equal time, so a second key at the same time is kept.
	/// Unity adds nothing and returns -1 when a key already sits at that time.
	/// </summary>
	public int AddKey(float time, float value) {
		int i = list.FindIndex(k => k.time > time);
		if (i < 0) i = list.Count;
		list.Insert(i, new Keyframe(time, value));
		return i;
	}
	/// <summary>
	/// Evaluate interpolates linearly between neighbouring keys and holds the end values outside
	/// them. Unity evaluates a Hermite curve from each key's tangents, which this Keyframe lacks,
	/// and applies wrap modes. For example, keys (0, 0) and (2, 10) give 5 at time 1 here.
	/// </summary>
	public float Evaluate(float time) {
		if (list.Count == 0) return 0;
		if (time <= list[0].time) return list[0].value;
		for (int i = 1; i < list.Count; i++) {
			Keyframe p = list[i - 1], q = list[i];
			if (time <= q.time) return q.time > p.time ? p.value + (q.value - p.value) * (time - p.time) / (q.time - p.time) : q.value;
		}
		return list[list.Count - 1].value;
	}
}
}
