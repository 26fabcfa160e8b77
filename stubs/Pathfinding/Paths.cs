// Stand-in for the A* Pathfinding Project: Path, MultiTargetPath and Seeker.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding;

public delegate void OnPathDelegate(Path p);

public class Path
{
    public List<Vector3> vectorPath = new();
    public bool error { get; private set; }
    public Vector3 startPoint, endPoint;
    public OnPathDelegate callback;
    internal int graphMask = -1, tagMask = -1;
    internal int[] penalties;
    internal bool done;
    internal Seeker seeker;

    internal void Fail() { error = true; }
    internal NNConstraint Constraint => new() { tags = tagMask };
    internal GridGraph Graph
    {
        // Only the first graph allowed by graphMask is used. The real library looks for the
        // nearest node across every graph the mask allows.
        get
        {
            var a = AstarPath.active;
            if (a != null) for (int i = 0; i < a.graphs.Count; i++) if (((graphMask >> i) & 1) != 0) return a.graphs[i];
            return null;
        }
    }

    internal virtual void Calculate()
    {
        var g = Graph; var c = Constraint;
        GraphNode s = g?.GetNearest(startPoint, c).node, e = g?.GetNearest(endPoint, c).node;
        if (s == null || e == null) { Fail(); return; }
        // An unreachable goal does not fail here. Search still reports the node nearest the goal,
        // and the path is built to that node. The real path fails with an error in that case
        // unless partial paths are enabled.
        g.Search(s, e, tagMask, penalties, out var from, out var best);
        vectorPath = Build(g, from, best, endPoint);
    }

    internal List<Vector3> Build(GridGraph g, int[] from, GraphNode end, Vector3 endPos)
    {
        var nodes = g.Trace(from, end);
        var v = nodes.ConvertAll(n => (Vector3)n.position);
        v[0] = g.ClosestOnNode(nodes[0], startPoint);
        if (v.Count == 1) v.Add(default);
        v[^1] = g.ClosestOnNode(end, endPos);
        return v;
    }
}

public class MultiTargetPath : Path
{
    public Vector3[] targetPoints;
    public bool pathsForAll;
    public int chosenTarget = -1;
    public bool[] targetsFound;
    public List<Vector3>[] vectorPaths;

    internal override void Calculate()
    {
        int k = targetPoints.Length;
        targetsFound = new bool[k]; vectorPaths = new List<Vector3>[k];
        var g = Graph; var c = Constraint; var s = g?.GetNearest(startPoint, c).node;
        if (s == null) { Fail(); return; }
        var d = g.Search(s, null, tagMask, penalties, out var from, out _);
        var ends = new GraphNode[k]; float best = float.PositiveInfinity;
        for (int i = 0; i < k; i++)
        {
            var e = ends[i] = g.GetNearest(targetPoints[i], c).node;
            if (e != null && d[e.NodeIndex] < best) { best = d[e.NodeIndex]; chosenTarget = i; }
        }
        if (chosenTarget < 0) { Fail(); return; }
        for (int i = 0; i < k; i++)
            if (i == chosenTarget || pathsForAll && ends[i] != null && d[ends[i].NodeIndex] < float.PositiveInfinity)
            {
                targetsFound[i] = true;
                vectorPaths[i] = Build(g, from, ends[i], targetPoints[i]);
            }
        vectorPath = vectorPaths[chosenTarget]; endPoint = targetPoints[chosenTarget];
    }
}

public class Seeker : MonoBehaviour
{
    public int graphMask = -1, traversableTags = -1;
    public int[] tagPenalties = new int[32];
    public OnPathDelegate pathCallback;
    Path current;

    public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null, int graphMask = -1) =>
        Queue(new Path(), start, end, callback, graphMask);

    public MultiTargetPath StartMultiTargetPath(Vector3 start, Vector3[] endPoints, bool pathsForAll, OnPathDelegate callback = null, int graphMask = -1) =>
        Queue(new MultiTargetPath { targetPoints = endPoints, pathsForAll = pathsForAll }, start, endPoints.Length > 0 ? endPoints[0] : start, callback, graphMask);

    T Queue<T>(T p, Vector3 start, Vector3 end, OnPathDelegate callback, int mask) where T : Path
    {
        CancelCurrentPathRequest();
        p.startPoint = start; p.endPoint = end; p.callback = callback; p.seeker = this;
        p.graphMask = mask == -1 ? graphMask : mask; p.tagMask = traversableTags; p.penalties = (int[])tagPenalties.Clone();
        current = p; AstarPath.queue.Add(p);
        return p;
    }

    public void CancelCurrentPathRequest() { if (current != null && !current.done) { current.Fail(); current.done = true; } }

    internal void Deliver(Path p)
    {
        p.done = true;
        if (p.callback != null) Engine.Try(() => p.callback(p));
        if (pathCallback != null) Engine.Try(() => pathCallback(p));
    }
}
