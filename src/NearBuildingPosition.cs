/*
 * Tracks which main agent holds one spot, the spot counting as free while none does. It looks up
 * its pathfinding node afresh on every call instead of caching it.
 */
using UnityEngine;
using Pathfinding;

/// <summary>
/// A spot around a building from which one agent of its type attacks it.
/// </summary>
public class NearBuildingPosition : MonoBehaviour
{
    [SerializeField]
    NearBuildingPositionType m_type = NearBuildingPositionType.AGENT;

    Agent m_mainAgent;

    public NearBuildingPositionType type { get { return m_type; } }
    public Vector3 position { get { return transform.position; } }
    public bool free { get { return m_mainAgent == null; } }
    public Vector3 unitsGraphNodePosition { get { return (Vector3)GetGraphNode(GameGraphType.GROUND).position; } }

    public GraphNode GetGraphNode(GameGraphType graphType)
    {
        NNConstraint constraint = NNConstraint.Default;
        // The mask bit 1 selects graph 0 for GROUND, and bit 4 selects graph 2 for any other graph
        // type.
        constraint.graphMask = graphType == GameGraphType.GROUND ? 1 : 4;
        return AstarPath.active.GetNearest(position, constraint).node;
    }

    public bool HaveMainAgent()
    {
        return m_mainAgent != null;
    }

    public void SetMainAgent(Agent agent, bool setAgentPosition)
    {
        m_mainAgent = agent;
        if (setAgentPosition)
            agent.SetNearBuildingPosition(this);
    }

    public void RemoveAgent(Agent agent, bool resetAgentPosition)
    {
        if (m_mainAgent == agent)
            m_mainAgent = null;
        // The agent's own link is cleared only while it still points here, so a newer spot it has
        // moved to survives.
        if (resetAgentPosition && agent.nearBuildingPosition == this)
            agent.SetNearBuildingPosition(null);
    }
}
