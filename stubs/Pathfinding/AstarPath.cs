// Stand-in for the A* Pathfinding Project: the global AstarPath (graphs, work items, path queue) and RVOController settings (no avoidance).
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    sealed class Context : IWorkItemContext { }
    public static AstarPath active;
    internal static readonly List<Path> queue = new();
    public List<GridGraph> graphs = new();
    readonly List<System.Action<IWorkItemContext>> work = new();

    void Awake() => active = this;
    void OnDestroy() { if (active == this) active = null; }

    public GridGraph AddGridGraph(int width, int depth, float nodeSize, Vector3 center)
    {
        var g = new GridGraph(width, depth, nodeSize, center, graphs.Count);
        graphs.Add(g);
        return g;
    }

    public NNInfo GetNearest(Vector3 position) => GetNearest(position, NNConstraint.None);

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        constraint ??= NNConstraint.None;
        NNInfo best = default; float bd = float.PositiveInfinity;
        for (int i = 0; i < graphs.Count; i++)
        {
            if (((constraint.graphMask >> i) & 1) == 0) continue;
            var r = graphs[i].GetNearest(position, constraint);
            float d = (r.position - position).sqrMagnitude;
            if (r.node != null && d < bd) { bd = d; best = r; }
        }
        return best;
    }

    public bool IsAnyGraphUpdateInProgress => work.Count > 0;
    public void AddWorkItem(System.Action<IWorkItemContext> action) => work.Add(action);
    public void AddWorkItem(System.Action action) => work.Add(_ => action());

    /// <summary>
    /// Every queued path is searched and delivered inside this one call, which Engine.Step makes
    /// once per frame. The real AstarPath spreads searches over frames or worker threads, so its
    /// callbacks may come several frames later.
    /// </summary>
    internal static void Tick()
    {
        var a = active;
        if (a != null && a.work.Count > 0)
        {
            var w = a.work.ToArray(); a.work.Clear();
            var ctx = new Context();
            foreach (var f in w) Engine.Try(() => f(ctx));
        }
        var q = queue.ToArray(); queue.Clear();
        foreach (var p in q)
        {
            if (p.done || !p.seeker) continue;
            Engine.Try(p.Calculate);
            p.seeker.Deliver(p);
        }
    }

    internal static void Reset() { active = null; queue.Clear(); }
}

namespace Pathfinding.RVO
{
    public class RVOController : MonoBehaviour
    {
        public float agentTimeHorizon = 2, priority = 0.5f, radius = 0.5f;
        public int maxNeighbours = 10;
    }
}
