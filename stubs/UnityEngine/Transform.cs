// Stand-in for the Unity engine: Transform with a parent/child hierarchy and local/world conversions.
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>
/// Imitates Unity's Transform as local position, rotation and scale plus a parent link and a child
/// list, with world values computed recursively up the parent chain.
/// </summary>
public class Transform : Component
{
    internal Vector3 lp, ls = Vector3.one;
    internal Quaternion lr = Quaternion.identity;
    internal Transform p;
    internal readonly List<Transform> kids = new();
    internal Transform() { }
    public Vector3 localPosition { get => lp; set => lp = value; }
    public Vector3 localScale { get => ls; set => ls = value; }
    public Vector3 position { get => p is null ? lp : p.TransformPoint(lp); set => lp = p is null ? value : p.InverseTransformPoint(value); }
    public Quaternion rotation { get => p is null ? lr : p.rotation * lr; set => lr = (p is null ? value : Quaternion.Inverse(p.rotation) * value).Normalized(); }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
    public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
    public Transform parent { get => p; set => SetParent(value); }

    public void SetParent(Transform parent, bool worldPositionStays = true)
    {
        var g = gameObject; bool was = g.activeInHierarchy;
        Vector3 wp = position; Quaternion wr = rotation;
        p?.kids.Remove(this); p = parent; parent?.kids.Add(this);
        if (worldPositionStays) { position = wp; rotation = wr; }
        if (was != g.activeInHierarchy) Engine.Propagate(g, !was);
    }

    public Transform Find(string n)
    {
        var t = this;
        foreach (var part in n.Split('/'))
        {
            t = t.kids.Find(k => k.name == part);
            if (t is null) return null;
        }
        return t;
    }

    public Vector3 TransformPoint(Vector3 v) { var l = lp + lr * Vector3.Scale(ls, v); return p is null ? l : p.TransformPoint(l); }
    public Vector3 InverseTransformPoint(Vector3 v) { if (p is not null) v = p.InverseTransformPoint(v); return Div(Quaternion.Inverse(lr) * (v - lp)); }
    public Vector3 TransformVector(Vector3 v) { var l = lr * Vector3.Scale(ls, v); return p is null ? l : p.TransformVector(l); }
    public Vector3 InverseTransformVector(Vector3 v) { if (p is not null) v = p.InverseTransformVector(v); return Div(Quaternion.Inverse(lr) * v); }
    public void Rotate(Vector3 axis, float angle) => lr = (lr * Quaternion.AngleAxis(angle, axis)).Normalized();
    Vector3 Div(Vector3 v) => new(v.x / ls.x, v.y / ls.y, v.z / ls.z);
}
