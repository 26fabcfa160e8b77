// Stand-in for the Unity engine: vectors, quaternions, Mathf, Random and Color.
using System;
using System.Globalization;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 back => new(0, 0, -1);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 left => new(-1, 0, 0);
    public static Vector3 positiveInfinity => new(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
    public float sqrMagnitude => x * x + y * y + z * z;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public Vector3 normalized => Normalize(this);
    public void Normalize() => this = Normalize(this);
    public static Vector3 Normalize(Vector3 v) { float m = v.magnitude; return m > 1e-5f ? v / m : zero; }
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
    public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
    public static Vector3 MoveTowards(Vector3 a, Vector3 b, float maxDelta) { var d = b - a; float m = d.magnitude; return m <= maxDelta ? b : a + d / m * maxDelta; }
    public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
    {
        float ma = current.magnitude, mb = target.magnitude;
        if (ma < 1e-6f || mb < 1e-6f) return MoveTowards(current, target, maxMagnitudeDelta);
        Vector3 a = current / ma, dir = target / mb;
        if (MathF.Acos(Mathf.Clamp(Dot(a, dir), -1, 1)) > maxRadiansDelta)
        {
            var axis = Cross(a, dir);
            if (axis.sqrMagnitude < 1e-12f) axis = Cross(a, MathF.Abs(a.y) < 0.99f ? up : right);
            dir = Quaternion.AngleAxis(maxRadiansDelta * Mathf.Rad2Deg, axis) * a;
        }
        return dir * Mathf.MoveTowards(ma, mb, maxMagnitudeDelta);
    }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
    public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
    public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 1e-10f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object o) => o is Vector3 v && x == v.x && y == v.y && z == v.z;
    public override int GetHashCode() => HashCode.Combine(x, y, z);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public void Set(float newX, float newY) { x = newX; y = newY; }
    public static Vector2 zero => new(0, 0);
    public static Vector2 one => new(1, 1);
    public float sqrMagnitude => x * x + y * y;
    public float magnitude => MathF.Sqrt(sqrMagnitude);
    public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
}

public struct Vector2Int
{
    public int x { get; set; }
    public int y { get; set; }
    public Vector2Int(int x, int y) { this.x = x; this.y = y; }
    public void Set(int x, int y) { this.x = x; this.y = y; }
}

public struct Vector4
{
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new(0, 0, 0, 1);
    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        if (axis.sqrMagnitude < 1e-12f) return identity;
        axis = axis.normalized; float h = angle * Mathf.Deg2Rad / 2, s = MathF.Sin(h);
        return new(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(h));
    }
    public static Quaternion Euler(float x, float y, float z) => AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
    public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);
    public static Quaternion LookRotation(Vector3 forward) =>
        forward.sqrMagnitude < 1e-12f ? identity : Euler(-MathF.Asin(forward.normalized.y) * Mathf.Rad2Deg, MathF.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0);
    public Vector3 eulerAngles
    {
        get
        {
            float m12 = 2 * (y * z - w * x), ex, ey, ez = 0;
            if (MathF.Abs(m12) > 0.99999f) { ex = -MathF.Sign(m12) * MathF.PI / 2; ey = MathF.Atan2(-2 * (x * z - w * y), 1 - 2 * (y * y + z * z)); }
            else
            {
                ex = MathF.Asin(-m12);
                ey = MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y));
                ez = MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z));
            }
            return new(Wrap(ex), Wrap(ey), Wrap(ez));
        }
        set => this = Euler(value);
    }
    static float Wrap(float r) { float d = r * Mathf.Rad2Deg % 360; return d < 0 ? d + 360 : d; }
    internal Quaternion Normalized()
    {
        float m = MathF.Sqrt(x * x + y * y + z * z + w * w);
        return m < 1e-6f ? identity : new(x / m, y / m, z / m, w / m);
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var u = new Vector3(q.x, q.y, q.z); var t = Vector3.Cross(u, v) * 2;
        return v + t * q.w + Vector3.Cross(u, t);
    }
}

public static class Mathf
{
    public const float PI = MathF.PI, Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
    public static float Abs(float f) => MathF.Abs(f);
    public static float Sin(float f) => MathF.Sin(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    public static float Sqrt(float f) => MathF.Sqrt(f);
    public static float Pow(float f, float p) => MathF.Pow(f, p);
    public static float Min(float a, float b) => a < b ? a : b;
    public static int Min(int a, int b) => a < b ? a : b;
    public static float Max(float a, float b) => a > b ? a : b;
    public static int Max(int a, int b) => a > b ? a : b;
    public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    public static float Clamp01(float v) => Clamp(v, 0, 1);
    /// <summary>
    /// A difference of exactly 180 gives -180 here, while Unity gives 180. For example, current 0
    /// and target 180 give (180 + 540) % 360 = 0, and 0 - 180 = -180.
    /// </summary>
    public static float DeltaAngle(float current, float target) => ((target - current) % 360 + 540) % 360 - 180;
    public static float MoveTowards(float a, float b, float maxDelta) => MathF.Abs(b - a) <= maxDelta ? b : a + MathF.Sign(b - a) * maxDelta;
    public static int FloorToInt(float f) => (int)MathF.Floor(f);
    public static int CeilToInt(float f) => (int)MathF.Ceiling(f);
}

public static class Random
{
    /// <summary>
    /// The generator starts from seed 0, so every run repeats the same sequence until InitState is
    /// called. Unity seeds its own, different generator afresh at startup, so these numbers never
    /// match Unity's.
    /// </summary>
    static System.Random rng = new(0);
    public static void InitState(int seed) => rng = new System.Random(seed);
    /// <summary>
    /// NextDouble never returns 1, so value stays below 1 and float Range never reaches its max.
    /// Unity's Random.value can return 1 exactly.
    /// </summary>
    public static float value => (float)rng.NextDouble();
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;
    public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive);
    public static Vector3 insideUnitSphere { get { Vector3 v; do v = new(value * 2 - 1, value * 2 - 1, value * 2 - 1); while (v.sqrMagnitude > 1); return v; } }
    public static Vector2 insideUnitCircle { get { Vector2 v; do v = new(value * 2 - 1, value * 2 - 1); while (v.sqrMagnitude > 1); return v; } }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new(1, 1, 1);
    public static Color red => new(1, 0, 0);
    public static Color green => new(0, 1, 0);
}
