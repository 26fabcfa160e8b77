// Stand-in for the Unity engine: Rigidbody, colliders and collisions with the terrain or collider boxes.
namespace UnityEngine;

/// <summary>
/// Imitates Unity physics with point bodies: each Rigidbody tick integrates velocity and stops at
/// the terrain height or at the first box collider it enters. It sends OnCollisionEnter once per
/// new contact.
/// </summary>
public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

public static class Physics
{
    public static Vector3 gravity = new(0, -9.81f, 0);
}

public class Collision
{
    public GameObject gameObject;
}

public class Collider : Component
{
    public bool enabled { get; set; } = true;
    public Vector3 center, size = Vector3.one;
    internal bool Contains(Vector3 p) => ClosestPoint(p) == p;
    public Vector3 ClosestPoint(Vector3 p)
    {
        var l = transform.InverseTransformPoint(p) - center;
        var h = size / 2;
        var c = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
        return c == l ? p : transform.TransformPoint(c + center);
    }
}

public class BoxCollider : Collider { }
/// <summary>
/// Uses the box test of Collider with size and center, not a capsule shape.
/// </summary>
public class CapsuleCollider : Collider { }

public class Rigidbody : Component
{
    public float mass = 1;
    public Vector3 velocity;
    public bool useGravity = true, isKinematic;
    public RigidbodyInterpolation interpolation;
    Vector3 force, accel;
    bool touching;

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        if (mode == ForceMode.Force) this.force += force;
        else if (mode == ForceMode.Acceleration) accel += force;
        else velocity += mode == ForceMode.Impulse ? force / mass : force;
    }

    /// <summary>
    /// The position is ignored here; Unity also applies the torque from an off-centre point.
    /// </summary>
    public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

    internal void Tick(float dt)
    {
        if (isKinematic) { force = accel = Vector3.zero; return; }
        var tr = transform; var p0 = tr.position;
        velocity += (force / mass + accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
        force = accel = Vector3.zero;
        var p = p0 + velocity * dt; GameObject hit = null;
        var ter = Terrain.activeTerrain;
        if (ter is not null)
        {
            float h = ter.transform.position.y + ter.SampleHeight(p);
            if (p.y <= h) { p.y = h; hit = ter.gameObject; }
        }
        if (hit is null)
            foreach (var c in Engine.comps)
                if (c is Collider col && col.enabled && Engine.Live(c) && !Within(c.transform, tr) && !col.Contains(p0) && Entered(col, p0, ref p))
                {
                    var o = p0;
                    for (int i = 0; i < 20; i++) { var m = (o + p) / 2; if (col.Contains(m)) p = m; else o = m; }
                    hit = c.gameObject; p = o; break;
                }
        if (hit is null) touching = false;
        else velocity = Vector3.zero;
        tr.position = p;
        if (hit is null || touching) return;
        touching = true;
        var collision = new Collision { gameObject = hit };
        foreach (var c in gameObject.comps.ToArray()) if (c is not Transform) Engine.Send(c, "OnCollisionEnter", collision);
    }

    static bool Entered(Collider col, Vector3 from, ref Vector3 to)
    {
        int n = Mathf.CeilToInt((to - from).magnitude / 0.1f);
        for (int i = 1; i <= n; i++) { var q = Vector3.Lerp(from, to, (float)i / n); if (col.Contains(q)) { to = q; return true; } }
        return false;
    }

    static bool Within(Transform t, Transform root)
    {
        for (; t is not null; t = t.p) if (ReferenceEquals(t, root)) return true;
        return false;
    }
}
