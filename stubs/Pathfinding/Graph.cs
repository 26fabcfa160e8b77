// Stand-in for the A* Pathfinding Project: grid graphs, nodes, nearest-node queries, areas and searches.
// Besides its ground cells a graph holds nodes off the grid (walkable tops, as the real scan finds them), joined only by links.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding;

public struct Int3
{
    public int x, y, z;
    public Int3(int x, int y, int z) { this.x = x; this.y = y; this.z = z; }
    public static explicit operator Vector3(Int3 i) => new(i.x * 0.001f, i.y * 0.001f, i.z * 0.001f);
    public static explicit operator Int3(Vector3 v) => new((int)MathF.Round(v.x * 1000), (int)MathF.Round(v.y * 1000), (int)MathF.Round(v.z * 1000));
}

public interface IWorkItemContext { }

public class GraphNode
{
    public Int3 position;
    public uint Tag;
    public int NodeIndex, graphIndex;
    internal int x, z, area;
    internal bool walkable = true;
    internal GridGraph graph;
    internal List<GraphNode> links;
    public bool Walkable { get => walkable; set { if (walkable != value) { walkable = value; graph.dirty = true; } } }
    public int Area { get { graph.Flood(); return area; } }
}

public class NNConstraint
{
    public int graphMask = -1, tags = -1;
    public bool constrainWalkability = true, walkable = true, constrainTags = true;
    public static NNConstraint Default => new();
    public static NNConstraint None => new() { constrainWalkability = false, constrainTags = false };
    public virtual bool Suitable(GraphNode node) => (!constrainWalkability || node.Walkable == walkable) && (!constrainTags || ((tags >> (int)node.Tag) & 1) != 0);
}

public struct NNInfo
{
    public GraphNode node;
    public Vector3 position;
    public NNInfo(GraphNode node, Vector3 position) { this.node = node; this.position = position; }
}

public static class PathUtilities
{
    /// <summary>
    /// Areas are numbered separately for each graph here, so nodes on different graphs never count
    /// as connected. The real library keeps one area numbering across all graphs.
    /// </summary>
    public static bool IsPathPossible(GraphNode node1, GraphNode node2) =>
        node1 != null && node2 != null && node1.Walkable && node2.Walkable && node1.graph == node2.graph && node1.Area == node2.Area;
}

public class GridGraph
{
    static readonly int[] dx = { 1, -1, 0, 0, 1, 1, -1, -1 }, dz = { 0, 0, 1, -1, 1, -1, 1, -1 };
    public readonly int width, depth, graphIndex;
    public readonly float nodeSize;
    public readonly Vector3 center;
    public readonly List<GraphNode> nodes;
    internal bool dirty = true;
    Vector3 origin => center - new Vector3(width * nodeSize / 2, 0, depth * nodeSize / 2);

    public GridGraph(int width, int depth, float nodeSize, Vector3 center, int graphIndex = 0)
    {
        this.width = width; this.depth = depth; this.nodeSize = nodeSize; this.center = center; this.graphIndex = graphIndex;
        nodes = new List<GraphNode>(new GraphNode[width * depth]);
        for (int z = 0; z < depth; z++)
            for (int x = 0; x < width; x++)
                nodes[z * width + x] = new GraphNode
                {
                    x = x, z = z, NodeIndex = z * width + x, graphIndex = graphIndex, graph = this,
                    position = (Int3)(origin + new Vector3((x + 0.5f) * nodeSize, 0, (z + 0.5f) * nodeSize))
                };
    }

    public GraphNode GetNode(int x, int z) => x >= 0 && z >= 0 && x < width && z < depth ? nodes[z * width + x] : null;
    public GraphNode GetNode(Vector3 position) { var o = position - origin; return GetNode(Mathf.FloorToInt(o.x / nodeSize), Mathf.FloorToInt(o.z / nodeSize)); }
    public void SetWalkable(Vector3 position, bool walkable) { var n = GetNode(position); if (n != null) n.Walkable = walkable; }

    public GraphNode AddNode(Vector3 position)
    {
        var n = new GraphNode { x = -1, z = -1, NodeIndex = nodes.Count, graphIndex = graphIndex, graph = this, position = (Int3)position };
        nodes.Add(n); dirty = true;
        return n;
    }

    public void AddConnection(GraphNode a, GraphNode b) { (a.links ??= new()).Add(b); (b.links ??= new()).Add(a); dirty = true; }
    public void RemoveConnection(GraphNode a, GraphNode b) { a.links?.Remove(b); b.links?.Remove(a); dirty = true; }

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        var best = GetNode(position);
        float bd = best != null && constraint.Suitable(best) ? ((Vector3)best.position - position).sqrMagnitude : float.PositiveInfinity;
        // If the cell under the point is suitable, only the extra off-grid nodes are checked after
        // it. Otherwise every node is scanned with no distance limit. By default the real library
        // stops looking beyond a maximum nearest-node distance and then reports no node.
        for (int i = bd < float.PositiveInfinity ? width * depth : 0; i < nodes.Count; i++)
        {
            float d = ((Vector3)nodes[i].position - position).sqrMagnitude;
            if (d < bd && constraint.Suitable(nodes[i])) { bd = d; best = nodes[i]; }
        }
        return best == null || !constraint.Suitable(best) ? default : new NNInfo(best, ClosestOnNode(best, position));
    }

    internal Vector3 ClosestOnNode(GraphNode n, Vector3 p)
    {
        var c = (Vector3)n.position; float h = nodeSize / 2;
        return new(Mathf.Clamp(p.x, c.x - h, c.x + h), c.y, Mathf.Clamp(p.z, c.z - h, c.z + h));
    }

    bool W(int x, int z) => GetNode(x, z)?.walkable == true;

    void Neighbours(GraphNode a, List<GraphNode> o)
    {
        o.Clear();
        for (int i = 0; a.x >= 0 && i < 8; i++)
        {
            var b = GetNode(a.x + dx[i], a.z + dz[i]);
            if (b == null || !b.walkable || i >= 4 && !(W(a.x + dx[i], a.z) && W(a.x, a.z + dz[i]))) continue;
            o.Add(b);
        }
        if (a.links != null) foreach (var l in a.links) if (l.walkable) o.Add(l);
    }

    internal void Flood()
    {
        if (!dirty) return;
        dirty = false;
        foreach (var n in nodes) n.area = 0;
        int id = 0; var st = new Stack<GraphNode>(); var nb = new List<GraphNode>();
        foreach (var n in nodes)
        {
            if (!n.walkable || n.area != 0) continue;
            n.area = ++id; st.Push(n);
            while (st.Count > 0)
            {
                Neighbours(st.Pop(), nb);
                foreach (var b in nb) if (b.area == 0) { b.area = id; st.Push(b); }
            }
        }
    }

    internal float[] Search(GraphNode start, GraphNode goal, int tagMask, int[] penalties, out int[] from, out GraphNode closest)
    {
        var g = new float[nodes.Count]; var done = new bool[nodes.Count]; from = new int[nodes.Count];
        Array.Fill(g, float.PositiveInfinity);
        var q = new PriorityQueue<GraphNode, float>(); var nb = new List<GraphNode>();
        g[start.NodeIndex] = 0; from[start.NodeIndex] = -1; q.Enqueue(start, H(start));
        closest = start; float ch = H(start);
        while (q.TryDequeue(out var a, out _))
        {
            if (done[a.NodeIndex]) continue;
            done[a.NodeIndex] = true;
            if (goal != null && H(a) < ch) { ch = H(a); closest = a; }
            if (a == goal) break;
            Neighbours(a, nb);
            foreach (var b in nb)
            {
                if (((tagMask >> (int)b.Tag) & 1) == 0) continue;
                float c = g[a.NodeIndex] + Vector3.Distance((Vector3)a.position, (Vector3)b.position) * 1000 + (penalties != null && b.Tag < penalties.Length ? penalties[b.Tag] : 0);
                if (c < g[b.NodeIndex]) { g[b.NodeIndex] = c; from[b.NodeIndex] = a.NodeIndex; q.Enqueue(b, c + H(b)); }
            }
        }
        return g;
        float H(GraphNode n) => goal == null ? 0 : Vector3.Distance((Vector3)n.position, (Vector3)goal.position) * 1000;
    }

    internal List<GraphNode> Trace(int[] from, GraphNode end)
    {
        var l = new List<GraphNode>();
        for (int i = end.NodeIndex; i >= 0; i = from[i]) l.Add(nodes[i]);
        l.Reverse();
        return l;
    }
}
