// Stand-in for the Unity engine: Object (fake null, Destroy, Instantiate), GameObject and the component base classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine;

/// <summary>
/// Imitates Unity's Object layer. A destroyed object compares equal to null through its dead flag,
/// and Destroy queues the object with a due time in Engine.doomed. Instantiate rebuilds a
/// GameObject tree by reflection and maps each original to its copy, so references inside the clone
/// point to cloned parts. A clone starts its lifecycle through Engine.Propagate only when it is
/// active in the hierarchy.
/// </summary>
public class Object
{
    const BindingFlags BF = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    string m_name = "";
    internal bool dead;
    public virtual string name { get => m_name; set => m_name = value; }
    public override string ToString() => name + " (" + GetType().Name + ")";
    public override bool Equals(object o) => o is null ? dead : ReferenceEquals(this, o);
    public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
    public static bool operator ==(Object a, Object b) => a is null ? b is null || b.dead : b is null ? a.dead : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o is not null && !o.dead;
    public static void Destroy(Object obj, float t = 0) { if (obj is not null) Engine.doomed.Add((obj, Time.time + t)); }
    public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, default);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, default);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, position, rotation);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, position, rotation);

    static Object Clone(Object o, Transform parent, Vector3? pos, Quaternion rot)
    {
        var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        var src = o as GameObject ?? (o as Component)?.gameObject;
        if (src is null)
        {
            var c = (Object)Activator.CreateInstance(o.GetType(), true);
            map[o] = c; CopyFields(o, c, typeof(Object), map); c.name = o.name + "(Clone)";
            return c;
        }
        var pairs = new List<(Component, Component)>();
        var g = Build(src, map, pairs); var t = g.transform;
        g.name = src.name + "(Clone)";
        if (parent is null) { t.lp = src.transform.position; t.lr = src.transform.rotation; }
        else { t.p = parent; parent.kids.Add(t); }
        if (pos is Vector3 p) { t.position = p; t.rotation = rot; }
        foreach (var (a, b) in pairs) CopyFields(a, b, typeof(Component), map);
        if (g.activeInHierarchy) Engine.Propagate(g, true);
        return (Object)map[o];
    }

    static GameObject Build(GameObject s, Dictionary<object, object> map, List<(Component, Component)> pairs)
    {
        var g = new GameObject(s.name) { layer = s.layer, active = s.active };
        Transform t = g.transform, st = s.transform;
        t.lp = st.lp; t.lr = st.lr; t.ls = st.ls; map[s] = g; map[st] = t;
        foreach (var c in s.comps)
        {
            if (c is Transform) continue;
            var n = (Component)Activator.CreateInstance(c.GetType(), true);
            n.go = g; g.comps.Add(n); Engine.comps.Add(n); map[c] = n; pairs.Add((c, n));
        }
        foreach (var k in st.kids) { var kt = Build(k.gameObject, map, pairs).transform; kt.p = t; t.kids.Add(kt); }
        return g;
    }

    /// <summary>
    /// Copies every instance field from the concrete type up to the stop type, private ones
    /// included. It skips [NonSerialized] fields, delegates and fields holding System reference
    /// types other than strings, arrays and lists, so those keep the new instance's own value.
    /// Unity copies only serialized fields, so private fields without [SerializeField] are not
    /// carried over there.
    /// </summary>
    static void CopyFields(object a, object b, Type stop, Dictionary<object, object> map)
    {
        for (var t = a.GetType(); t != stop && t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BF))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute))) continue;
                var v = f.GetValue(a);
                if (v is Delegate || v != null && Keep(v.GetType())) continue;
                f.SetValue(b, Copy(v, map));
            }
    }

    static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
    static bool Keep(Type t) => !t.IsValueType && t != typeof(string) && !t.IsArray && !IsList(t) && !typeof(Object).IsAssignableFrom(t) && (t.Namespace ?? "").StartsWith("System");

    static object Copy(object v, Dictionary<object, object> map)
    {
        if (v is null || v is string || v is Delegate || v.GetType().IsValueType) return v;
        if (map.TryGetValue(v, out var m)) return m;
        var t = v.GetType();
        if (v is Object) return v;
        if (v is Array a && a.Rank == 1)
        {
            var r = Array.CreateInstance(t.GetElementType(), a.Length);
            for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
            return r;
        }
        if (IsList(t)) { var l = (IList)Activator.CreateInstance(t); foreach (var e in (IList)v) l.Add(Copy(e, map)); return l; }
        if (!t.IsDefined(typeof(SerializableAttribute), false) || Keep(t)) return v;
        var o = t.GetConstructor(BF & ~BindingFlags.DeclaredOnly, Type.EmptyTypes) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
        map[v] = o; CopyFields(v, o, typeof(object), map);
        return o;
    }
}

public class ScriptableObject : Object
{
    /// <summary>
    /// Unity also calls Awake and OnEnable on the new instance; this stub only constructs it.
    /// </summary>
    public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
}

public class GameObject : Object
{
    internal readonly List<Component> comps = new();
    internal bool active = true;
    public Transform transform { get; }
    public int layer { get; set; }
    public bool isPrefab { get; set; }
    public GameObject(string name = "New Game Object") { this.name = name; transform = new Transform { go = this }; comps.Add(transform); Engine.objects.Add(this); }
    public static GameObject CreatePrefab(string name) => new(name) { isPrefab = true };
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    public bool activeSelf => active;
    public bool activeInHierarchy => active && !isPrefab && !dead && (transform.p is null || transform.p.gameObject.activeInHierarchy);
    public void SetActive(bool value)
    {
        if (value == active) return;
        bool was = activeInHierarchy; active = value;
        if (was != activeInHierarchy) Engine.Propagate(this, !was);
    }
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        c.go = this; comps.Add(c); Engine.comps.Add(c);
        if (activeInHierarchy)
        {
            c.awoken = true; Engine.Send(c, "Awake");
            if (Engine.On(c) && !c.dead) Engine.Send(c, "OnEnable");
        }
        return c;
    }
    public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
    public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
    public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(this, includeInactive, l); return l.ToArray(); }
    static void Collect<T>(GameObject g, bool inactive, List<T> l)
    {
        if (!inactive && !g.active) return;
        l.AddRange(g.comps.OfType<T>());
        foreach (var k in g.transform.kids) Collect(k.gameObject, inactive, l);
    }
    public T GetComponentInParent<T>()
    {
        for (var t = transform; t is not null; t = t.p) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
        return default;
    }
}

public class Component : Object
{
    internal GameObject go;
    internal bool awoken, started;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public T GetComponent<T>() => go.GetComponent<T>();
    public T[] GetComponents<T>() => go.GetComponents<T>();
    public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
}

public class Behaviour : Component
{
    bool m_enabled = true;
    public bool enabled
    {
        get => m_enabled;
        set
        {
            if (m_enabled == value) return;
            m_enabled = value;
            if (!dead && awoken && go.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
        }
    }
}

public class MonoBehaviour : Behaviour
{
    /// <summary>
    /// Empty in this stub, unlike Unity, which stops the behaviour's running coroutines.
    /// </summary>
    public void StopAllCoroutines() { }
}
