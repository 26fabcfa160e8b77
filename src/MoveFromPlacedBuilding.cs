/*
 * Moves an agent off a newly placed building to the nearest walkable node that matches the tag
 * mask in the graphs its seeker uses. The graph constraint is lifted while the agent leaves and
 * restored on Exit.
 */
using UnityEngine;
using Pathfinding;

public class MoveFromPlacedBuilding : Move
{
    Agent m_agent;

    public static MoveFromPlacedBuilding Instance()
    {
        return new MoveFromPlacedBuilding();
    }
    
    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);

        m_agent = baseAgent as Agent;

        bool lastGraphUpdate = AstarPath.active.IsAnyGraphUpdateInProgress;
        m_agent.EnableNavAIMovement(true);
        m_agent.navAI.constrainInsideGraph = false;

        NNConstraint constraint = new NNConstraint();
        constraint.graphMask = m_agent.seeker.graphMask;
        constraint.constrainTags = true;
        constraint.tags = 1;
        constraint.constrainWalkability = true;
        constraint.walkable = true;
        // The search uses the agent's own graph mask, so the node found lies on a graph the agent
        // paths on.
        GraphNode node = AstarPath.active.GetNearest(baseAgent.position, constraint).node;

        m_agent.SetTargetPos((Vector3)node.position, true);
    }

    public override void Exit(BaseAgent baseAgent)
    {
        base.Exit(baseAgent);
        baseAgent.navAI.constrainInsideGraph = true;
    }
}
