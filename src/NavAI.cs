using UnityEngine;
using Pathfinding;

/// <summary>
/// The game's movement script: A*'s path follower plus the nearest nodes of the units graph and the
/// terrain graph under the agent.
/// </summary>
public class NavAI : AIPath
{
    GraphNode m_unitsGraphNode;
    GraphNode m_terrainGraphNode;

    public bool useAutoRepath { set { autoRepathEnabled = value; } }
    public GraphNode unitsGraphNode { get { return m_unitsGraphNode; } }
    public GraphNode terrainGraphNode { get { return m_terrainGraphNode; } }

    protected override void Update()
    {
        base.Update();
        UdateNearestNode(transform.position);
    }

    public void UdateNearestNode(Vector3 position)
    {
        NNConstraint constraint = NNConstraint.Default;
        constraint.graphMask = 1;
        m_unitsGraphNode = AstarPath.active.GetNearest(position, constraint).node;
        constraint.graphMask = 4;
        m_terrainGraphNode = AstarPath.active.GetNearest(position, constraint).node;
    }

    public void _OnPathComplete(Path newPath)
    {
        OnPathComplete(newPath);
    }
}
