// Stand-in for the Unity engine: the frame loop and message dispatch (Engine), Time, Debug and Gizmos.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    const BindingFlags BF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    internal static readonly List<GameObject> objects = new();
    internal static readonly List<Component> comps = new();
    internal static readonly List<(Object o, float t)> doomed = new();
    static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new();
    public static readonly List<Exception> exceptions = new();

    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime; Time.time += deltaTime; Time.frameCount++;
        AstarPath.Tick();
        var all = comps.ToArray();
        // Bodies advance once per Step by this frame's deltaTime, before any Update runs. Unity
        // moves physics in fixed timesteps that need not match the frame rate.
        foreach (var c in all) if (c is Rigidbody r && Live(c) && deltaTime > 0) r.Tick(deltaTime);
        foreach (var c in all) if (c is Animator a && Run(c)) a.Tick(deltaTime);
        foreach (var c in all) if (Run(c) && !c.started) { c.started = true; Send(c, "Start"); }
        // Only Awake, OnEnable, Start and Update reach scripts during a frame. Unity would also
        // send FixedUpdate and LateUpdate, which are never called here.
        foreach (var c in all) if (Run(c) && c.started) Send(c, "Update");
        for (int i = 0; i < 8 && doomed.Exists(Due); i++)
        {
            var due = doomed.FindAll(Due); doomed.RemoveAll(Due);
            foreach (var d in due) Kill(d.o);
        }
    }

    public static void Reset()
    {
        foreach (var g in objects) { g.dead = true; foreach (var c in g.comps) c.dead = true; }
        objects.Clear(); comps.Clear(); doomed.Clear(); exceptions.Clear();
        Time.deltaTime = Time.time = 0; Time.frameCount = 0;
        AstarPath.Reset();
    }

    public static void SetField(object target, string fieldName, object value)
    {
        FieldInfo f = null;
        for (var b = target.GetType(); b != null && f == null; b = b.BaseType) f = b.GetField(fieldName, BF);
        if (f == null) throw new MissingFieldException(target.GetType().Name, fieldName);
        if (value != null && !f.FieldType.IsInstanceOfType(value))
            value = f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : Convert.ChangeType(value, f.FieldType);
        f.SetValue(target, value);
    }

    static bool Due((Object o, float t) d) => d.t <= Time.time;
    internal static bool On(Component c) => c is not Behaviour b || b.enabled;
    internal static bool Live(Component c) => !c.dead && c.go.activeInHierarchy;
    internal static bool Run(Component c) => c is Behaviour b && b.enabled && Live(c);

    internal static void Propagate(GameObject g, bool on)
    {
        foreach (var c in g.comps.ToArray())
        {
            if (c.dead || c is Transform) continue;
            if (on)
            {
                if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
                if (On(c) && g.activeInHierarchy) Send(c, "OnEnable");
            }
            else if (c.awoken && On(c)) Send(c, "OnDisable");
        }
        foreach (var k in g.transform.kids.ToArray()) if (k.gameObject.active) Propagate(k.gameObject, on);
    }

    internal static void Broadcast(GameObject g, string method)
    {
        if (!g.activeInHierarchy) return;
        foreach (var c in g.comps.ToArray()) if (c is not Transform) Send(c, method);
        foreach (var k in g.transform.kids.ToArray()) Broadcast(k.gameObject, method);
    }

    static void Kill(Object o)
    {
        if (o.dead) return;
        if (o is GameObject g)
        {
            if (g.activeInHierarchy) Propagate(g, false);
            KillTree(g);
            g.transform.p?.kids.Remove(g.transform);
        }
        else if (o is Component c)
        {
            if (c is Transform) return;
            if (c.awoken && On(c) && c.go.activeInHierarchy) Send(c, "OnDisable");
            if (c.awoken) Send(c, "OnDestroy");
            c.dead = true; c.go.comps.Remove(c); comps.Remove(c);
        }
        else o.dead = true;
    }

    static void KillTree(GameObject g)
    {
        foreach (var c in g.comps.ToArray()) { if (c.awoken) Send(c, "OnDestroy"); c.dead = true; comps.Remove(c); }
        foreach (var k in g.transform.kids.ToArray()) KillTree(k.gameObject);
        g.dead = true; objects.Remove(g);
    }

    internal static void Send(object target, string method, object arg = null)
    {
        var t = target.GetType(); var a = arg?.GetType();
        if (!methods.TryGetValue((t, method, a), out var m))
        {
            var ps = a == null ? Type.EmptyTypes : new[] { a };
            for (var b = t; b != null && m == null; b = b.BaseType) m = b.GetMethod(method, BF, null, ps, null);
            methods[(t, method, a)] = m;
        }
        if (m != null) Try(() => m.Invoke(target, arg == null ? null : new[] { arg }));
    }

    internal static void Try(System.Action action)
    {
        try { action(); }
        catch (Exception e)
        {
            if (e is TargetInvocationException { InnerException: not null } t) e = t.InnerException;
            exceptions.Add(e); Debug.LogError(e);
        }
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static int frameCount { get; internal set; }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}

/// <summary>
/// Every drawing call has an empty body and nothing sends OnDrawGizmos, so nothing is drawn. Unity
/// draws these shapes in the Scene view.
/// </summary>
public static class Gizmos
{
    public static Color color { get; set; }
    public static void DrawCube(Vector3 center, Vector3 size) { }
    public static void DrawWireCube(Vector3 center, Vector3 size) { }
    public static void DrawWireSphere(Vector3 center, float radius) { }
    public static void DrawRay(Vector3 from, Vector3 direction) { }
}
