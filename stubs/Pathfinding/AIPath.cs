// Stand-in for the A* Pathfinding Project: the AIPath movement script and RaycastModifier settings.
using System;
using UnityEngine;

namespace Pathfinding;

[Serializable]
public class RVODestinationCrowdedBehavior
{
    public bool enabled = true, returnAfterBeingPushedAway;
    public float densityThreshold = 0.5f;
}

/// <summary>
/// This stub only holds the flag; the real modifier simplifies finished paths with raycasts, which
/// nothing here does.
/// </summary>
public class RaycastModifier : MonoBehaviour
{
    public bool useGraphRaycasting;
}

public class AIPath : MonoBehaviour
{
    public float repathRate = 0.5f, endReachedDistance = 0.2f;
    public RVODestinationCrowdedBehavior rvoDensityBehavior = new();
    protected bool autoRepathEnabled = true;
    protected Path path;
    int waypoint;
    float lastRepath = float.NegativeInfinity;
    public bool canMove { get; set; } = true;
    public bool canSearch { get; set; } = true;
    /// <summary>
    /// Stored but never read in this stub; the real AIPath uses it to keep the agent on the graph's
    /// walkable surface.
    /// </summary>
    public bool constrainInsideGraph { get; set; }
    public bool enableRotation { get; set; } = true;
    public bool updatePosition { get; set; } = true;
    public bool updateRotation { get; set; } = true;
    public float maxSpeed { get; set; } = 1;
    public float pickNextWaypointDist { get; set; } = 1;
    public float radius { get; set; } = 0.5f;
    public Vector3 destination { get; set; } = Vector3.positiveInfinity;
    public Vector3 velocity { get; private set; }
    public bool reachedEndOfPath { get; private set; }

    public float remainingDistance
    {
        get
        {
            if (path == null) return float.PositiveInfinity;
            var v = path.vectorPath; float d = Flat(v[waypoint] - transform.position);
            for (int i = waypoint; i < v.Count - 1; i++) d += Vector3.Distance(v[i], v[i + 1]);
            return d;
        }
    }

    public virtual void SearchPath()
    {
        lastRepath = Time.time;
        var seeker = GetComponent<Seeker>();
        if (seeker == null || float.IsInfinity(destination.x)) return;
        seeker.StartPath(transform.position, destination, OnPathComplete, seeker.graphMask);
    }

    protected virtual void OnPathComplete(Path p) { if (!p.error) SetPath(p); }

    public void SetPath(Path p)
    {
        if (p != null && (p == path || p.error || p.vectorPath.Count == 0)) return;
        if (p == null) GetComponent<Seeker>()?.CancelCurrentPathRequest();
        path = p; waypoint = 0; reachedEndOfPath = false;
        // As the real AIPath, an agent already past the path's first point goes on from there instead of turning back.
        if (p != null && Vector3.Dot(p.vectorPath[1] - p.vectorPath[0], transform.position - p.vectorPath[0]) > 0) waypoint = 1;
    }

    public void Teleport(Vector3 newPosition, bool clearPath = true)
    {
        transform.position = newPosition;
        if (clearPath) SetPath(null);
    }

    protected virtual void OnDisable() { SetPath(null); velocity = Vector3.zero; }

    protected virtual void Update()
    {
        velocity = Vector3.zero;
        if (canSearch && autoRepathEnabled && Time.time - lastRepath >= repathRate) SearchPath();
        if (!canMove || !updatePosition || path == null) return;
        var v = path.vectorPath; int n = v.Count;
        Vector3 start = transform.position, p = start;
        // In this stub the agent moves at full maxSpeed from the first frame and snaps its
        // rotation. The real AIPath accelerates, slows near the end and turns at a limited
        // rotation speed.
        float step = maxSpeed * Time.deltaTime;
        reachedEndOfPath = false;
        while (true)
        {
            while (waypoint < n - 1 && Flat(v[waypoint] - p) <= pickNextWaypointDist) waypoint++;
            var t = v[waypoint]; float d = Flat(t - p);
            if (waypoint == n - 1 && d <= endReachedDistance) { reachedEndOfPath = true; break; }
            if (step <= 0) break;
            if (d > step) { p += (t - p) * (step / d); break; }
            p = t; step -= d;
            if (waypoint < n - 1) waypoint++;
        }
        var terrain = Terrain.activeTerrain;
        if (terrain is not null) p.y = Mathf.Max(p.y, terrain.transform.position.y + terrain.SampleHeight(p));
        var move = p - start; move.y = 0;
        if (move.sqrMagnitude > 1e-10f && enableRotation && updateRotation) transform.rotation = Quaternion.LookRotation(move);
        transform.position = p;
        if (Time.deltaTime > 0) velocity = (p - start) / Time.deltaTime;
    }

    static float Flat(Vector3 v) => MathF.Sqrt(v.x * v.x + v.z * v.z);
}
