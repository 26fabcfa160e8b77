// Stand-in for the Unity engine: attributes, assets, Animator, AudioSource, Camera and Terrain.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public class SerializeField : Attribute { }
public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }

public class Material : Object { }

public class AnimationClip : Object
{
    public float length = 1;
    public AnimationClip() { }
    public AnimationClip(string name, float length = 1) { this.name = name; this.length = length; }
}

public class AudioSource : Behaviour
{
    public float dopplerLevel = 1;
    public int playCount;
    public void Play() => playCount++;
}

public class Camera : Behaviour
{
    public float orthographicSize = 10, aspect = 16f / 9f;
    /// <summary>
    /// This maps x and z against the camera position, as for an orthographic camera looking
    /// straight down, and ignores the camera's rotation. Unity projects through the camera's full
    /// transform and projection and returns view depth as z.
    /// </summary>
    public Vector3 WorldToViewportPoint(Vector3 position)
    {
        var c = transform.position;
        return new((position.x - c.x) / (2 * orthographicSize * aspect) + 0.5f, (position.z - c.z) / (2 * orthographicSize) + 0.5f, c.y - position.y);
    }
}

public class Terrain : Behaviour
{
    public Func<float, float, float> heightFunction;
    public float SampleHeight(Vector3 worldPosition) => heightFunction == null ? 0 : heightFunction(worldPosition.x, worldPosition.z);
    public static Terrain activeTerrain { get { foreach (var c in Engine.comps) if (c is Terrain t && Engine.Run(c)) return t; return null; } }
}

public class Animator : Behaviour
{
    Dictionary<string, bool> bools = new();
    List<(string trigger, float seconds, string method)> events = new();
    List<(float left, string method)> pending = new();
    public void SetBool(string name, bool value) => bools[name] = value;
    public void AddEvent(string trigger, float seconds, string methodName) => events.Add((trigger, seconds, methodName));
    public void SetTrigger(string name)
    {
        foreach (var e in events) if (e.trigger == name) pending.Add((e.seconds, e.method));
    }
    internal void Tick(float dt)
    {
        if (pending.Count == 0) return;
        var now = pending.ConvertAll(p => (left: p.left - dt, p.method));
        pending = now.FindAll(p => p.left > 0);
        foreach (var p in now) if (p.left <= 0) Engine.Broadcast(gameObject, p.method);
    }
}
