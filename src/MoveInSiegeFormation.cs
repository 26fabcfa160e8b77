/*
 * Moves an agent in formation beside a siege engine it is linked to, at the siege's own top speed.
 * Update fails the task when the siege dies or when siegeNearWallAndGraphUpdate is set on it.
 * Otherwise the task keeps running. Exit restores the agent's base speed and removes its link to
 * the siege.
 */
using Action.Fsm;
using UnityEngine;

public class MoveInSiegeFormation : MoveInFormation
{
    Agent m_agent;

    public static MoveInSiegeFormation Instance()
    {
        return new MoveInSiegeFormation();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);

		m_agent = baseAgent as Agent;
        m_agent.SetMoveSpeed(m_agent.targetSiege.navAI.maxSpeed);
        // Cleared after base.Enter so that reaching the formation slot does not end the task.
        // Update discards the base result and returns only FAILED or NOT_COMPLETED.
        m_completeAfterReachTarget = false;
	}

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if(m_agent.targetSiege.dead)
        {
            return TaskStatus.FAILED;
        }
        if (m_agent.targetSiege.siegeNearWallAndGraphUpdate)
        {
            return TaskStatus.FAILED;
        }
        base.Update(baseAgent);
        // The base move speeds up a lagging agent; at its place the agent keeps its siege's pace.
        if (m_agent.navAI.remainingDistance <= 1f)
            m_agent.SetMoveSpeed(m_agent.targetSiege.navAI.maxSpeed);

        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {
        base.Exit(baseAgent);

        m_agent.SetBaseMoveSpeed();
        baseAgent.RemoveCondition(Conditions.ENEMY_HAVE_FREE_PLACE_IN_SIEGE_FORMATION);
        if (baseAgent.HaveCondition(Conditions.AGENT_LINKED_TO_SIEGE))
        {
            // The link is always dropped on exit. The target siege itself is kept only while
            // ENEMY_HAVE_FREE_PLACE_NEAR_SIEGE still holds.
            m_agent.targetSiege.RemoveLinkedAgent(m_agent);
            if (!baseAgent.HaveCondition(Conditions.ENEMY_HAVE_FREE_PLACE_NEAR_SIEGE))
            {
                m_agent.ResetTargetSiege();
            }
        }
    }
}
