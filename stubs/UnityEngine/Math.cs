// Stand-in for Unity's engine (UnityEngine): vectors, quaternions, colours, rects, bounds, Mathf and Random, with real math.
using System;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 zero => new Vector2(0, 0);
    public override bool Equals(object o) => o is Vector2 v && x == v.x && y == v.y;
    public override int GetHashCode() => HashCode.Combine(x, y);
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) { this.x = x; this.y = y; z = 0; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
    public float sqrMagnitude => x * x + y * y + z * z;
    public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
      new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 MoveTowards(Vector3 a, Vector3 b, float maxDelta) {
      var d = b - a; var m = d.magnitude;
      return m <= maxDelta || m == 0 ? b : a + d / m * maxDelta;
    }
    public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
    public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
    /// <summary>
    /// Looser than Unity, which needs a squared distance below 1e-10: here vectors 0.00002 apart
    /// along one axis (squared 4e-10) still compare equal.
    /// </summary>
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-9f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
  }

  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
      a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      var u = new Vector3(q.x, q.y, q.z);
      var t = 2f * Vector3.Cross(u, v);
      return v + q.w * t + Vector3.Cross(u, t);
    }

    /// <summary>
    /// The Abs makes q equal to -q; Unity compares the signed dot with 1 - 0.000001, so a
    /// quaternion and its negation, which give the same rotation, compare unequal there.
    /// </summary>
    public static bool operator ==(Quaternion a, Quaternion b) => Math.Abs(Dot(a, b)) > 0.999999f;
    public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);
    public override bool Equals(object o) => o is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
    public override int GetHashCode() => HashCode.Combine(x, y, z, w);

    public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
    public static Quaternion Inverse(Quaternion q) {
      var n = Dot(q, q);
      return n < 1e-12f ? identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
    }
    internal Quaternion normalizedQ() {
      var m = (float)Math.Sqrt(Dot(this, this));
      return m < 1e-12f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
    }

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      var a = axis.normalized; var h = angle * Mathf.Deg2Rad * 0.5f; var s = (float)Math.Sin(h);
      return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(h));
    }

    // Unity applies Euler rotations as Z, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) =>
      AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

    public Vector3 eulerAngles {
      get {
        var q = normalizedQ();
        var sinX = 2f * (q.w * q.x - q.y * q.z);
        float ex, ey, ez;
        if (Math.Abs(sinX) > 0.99999f) {
          ex = (float)Math.Sign(sinX) * 90f;
          ey = (float)Math.Atan2(2f * (q.w * q.y - q.x * q.z), 1f - 2f * (q.y * q.y + q.z * q.z)) * Mathf.Rad2Deg;
          ez = 0;
        } else {
          ex = (float)Math.Asin(sinX) * Mathf.Rad2Deg;
          ey = (float)Math.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y)) * Mathf.Rad2Deg;
          ez = (float)Math.Atan2(2f * (q.w * q.z + q.x * q.y), 1f - 2f * (q.x * q.x + q.z * q.z)) * Mathf.Rad2Deg;
        }
        return new Vector3(positive(ex), positive(ey), positive(ez));
      }
    }

    // As Unity: angles in 0..360, except that one within 0.0001 rad below zero stays negative rather than reading 360.
    static float positive(float a) => a < -0.0001f * Mathf.Rad2Deg ? a + 360 : a;

    public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
      var f = forward.normalized;
      // Returns identity silently, whereas Unity also logs that the look rotation viewing vector
      // is zero.
      if (f.sqrMagnitude < 1e-9f) return identity;
      var r = Vector3.Cross(up, f).normalized;
      if (r.sqrMagnitude < 1e-9f) return FromToRotation(Vector3.forward, f);
      var u = Vector3.Cross(f, r);
      float m00 = r.x, m01 = u.x, m02 = f.x, m10 = r.y, m11 = u.y, m12 = f.y, m20 = r.z, m21 = u.z, m22 = f.z;
      var tr = m00 + m11 + m22;
      Quaternion q;
      if (tr > 0) {
        var s = (float)Math.Sqrt(tr + 1) * 2;
        q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
      } else if (m00 > m11 && m00 > m22) {
        var s = (float)Math.Sqrt(1 + m00 - m11 - m22) * 2;
        q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
      } else if (m11 > m22) {
        var s = (float)Math.Sqrt(1 + m11 - m00 - m22) * 2;
        q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
      } else {
        var s = (float)Math.Sqrt(1 + m22 - m00 - m11) * 2;
        q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
      }
      return q.normalizedQ();
    }
    public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);
    public void SetLookRotation(Vector3 view) { this = LookRotation(view); }

    public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
      var a = from.normalized; var b = to.normalized;
      var d = Vector3.Dot(a, b);
      if (d < -0.999999f) {
        var axis = Vector3.Cross(Vector3.right, a);
        if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
        return AngleAxis(180, axis);
      }
      var c = Vector3.Cross(a, b);
      return new Quaternion(c.x, c.y, c.z, 1 + d).normalizedQ();
    }

    public static float Angle(Quaternion a, Quaternion b) {
      var d = Math.Min(Math.Abs(Dot(a.normalizedQ(), b.normalizedQ())), 1f);
      return (float)Math.Acos(d) * 2f * Mathf.Rad2Deg;
    }

    public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t) {
      var d = Dot(a, b);
      if (d < 0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
      if (d > 0.9995f) return LerpUnclamped(a, b, t);
      var th = (float)Math.Acos(d); var s = (float)Math.Sin(th);
      var wa = (float)Math.Sin((1 - t) * th) / s; var wb = (float)Math.Sin(t * th) / s;
      return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }
    static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t) {
      if (Dot(a, b) < 0) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
      return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalizedQ();
    }
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));
  }

  public static class Mathf {
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    public static float Abs(float f) => Math.Abs(f);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    /// <summary>
    /// An empty argument list throws IndexOutOfRangeException here, whereas Unity returns 0.
    /// </summary>
    public static float Min(params float[] v) { var m = v[0]; foreach (var f in v) m = Math.Min(m, f); return m; }
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Sqrt(float f) => (float)Math.Sqrt(f);
    public static float Pow(float f, float p) => (float)Math.Pow(f, p);
    public static float Sin(float f) => (float)Math.Sin(f);
    public static float Tan(float f) => (float)Math.Tan(f);
    public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
    public static int FloorToInt(float f) => (int)Math.Floor(f);
    public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    public static float MoveTowards(float c, float target, float maxDelta) =>
      Math.Abs(target - c) <= maxDelta ? target : c + Math.Sign(target - c) * maxDelta;
  }

  public static class Random {
    static System.Random rng = new System.Random();
    public static int seed { set { rng = new System.Random(value); } }
    /// <summary>
    /// NextDouble lies in [0, 1), so 1 is never returned here and Range(float) never returns max;
    /// Unity treats both ends as inclusive.
    /// </summary>
    public static float value => (float)rng.NextDouble();
    public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
    public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1) { }
    public static Color black => new Color(0, 0, 0, 1);
    public static Color white => new Color(1, 1, 1, 1);
    public static Color red => new Color(1, 0, 0, 1);
    public static Color green => new Color(0, 1, 0, 1);
    public static Color yellow => new Color(1, 0.92156863f, 0.015686275f, 1);
  }

  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public float xMin => x;
    public float yMin => y;
    public float xMax => x + width;
    public float yMax => y + height;
    public Vector2 center => new Vector2(x + width / 2, y + height / 2);
    public bool Contains(Vector2 p) => p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax;
    public override bool Equals(object o) => o is Rect r && x == r.x && y == r.y && width == r.width && height == r.height;
    public override int GetHashCode() => HashCode.Combine(x, y, width, height);
  }

  public class RectOffset {
    public int top;
  }

  public struct Bounds {
    public Vector3 center, extents;
    public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }
    public Vector3 min => center - extents;
    public Vector3 max => center + extents;
    public void Encapsulate(Vector3 p) {
      Vector3 lo = Vector3.Min(min, p), hi = Vector3.Max(max, p);
      extents = (hi - lo) * 0.5f; center = lo + extents;
    }
    public bool Intersects(Bounds o) {
      Vector3 a = min, b = max, c = o.min, d = o.max;
      return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
    }
    public override string ToString() => string.Format("Center: {0}, Extents: {1}", center, extents);
  }
}
