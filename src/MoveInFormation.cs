/*
 * Keeps an agent in its formation slot while the formation moves, speeding it up when it lags and
 * returning it to base speed when close. It fails if the formation is lost or the target siege
 * dies. It completes when NEED_MOVE_IN_FORMATION is cleared elsewhere, or, unless the agent is
 * siege-linked, when its path ends after the formation has stopped.
 */
using UnityEngine;

public class MoveInFormation : MoveCombatAgent
{
    Agent m_agent;

    protected bool m_completeAfterReachTarget = true;

    protected float m_baseMoveSpeed = 1f;
    protected float m_catchupMoveSpeed = 1f;
    float catchUpSpeedDistance = 1f;

    public static new MoveInFormation Instance()
    {
        return new MoveInFormation();
    }
    
    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);
        m_agent = baseAgent as Agent;

        // Siege-linked agents never complete on arrival and stay until a condition ends the task.
        if(m_agent.linkedSiege)
            m_completeAfterReachTarget = false;

        baseAgent.AddCondition(Conditions.MOVE_IN_FORMATION);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if(!baseAgent.HaveCondition(Conditions.HAVE_FORMATION))
            return TaskStatus.FAILED;

        // end by another source (lose siege, got close to enemy to attack, ..., any...)
        if(!baseAgent.HaveCondition(Conditions.NEED_MOVE_IN_FORMATION))
            return TaskStatus.COMPLETED;

        if(m_agent.targetSiege && m_agent.targetSiege.dead)
            return TaskStatus.FAILED;

        TaskStatus status = base.Update(baseAgent);
        if(m_completeAfterReachTarget && status == TaskStatus.COMPLETED && m_agent.formation.stopped)
            return status;

        m_agent.SetTargetPos(m_agent.formation.GetPosition(m_agent.formationPosId), false);

        float remDist = m_agent.navAI.remainingDistance;
        // With 2 units left, a siege-linked agent (threshold 1) gets catch-up speed, while an
        // unlinked one (threshold 2.5) keeps base speed.
        catchUpSpeedDistance = m_agent.HaveCondition(Conditions.AGENT_LINKED_TO_SIEGE) ? 1f : 2.5f;
        if(remDist>catchUpSpeedDistance)
            m_agent.SetCatchupMoveSpeed();
        else
            m_agent.SetBaseMoveSpeed(true);

        return status;
    }
    
    public override void Exit(BaseAgent baseAgent)
    {
        base.Exit(baseAgent);
        baseAgent.RemoveCondition(Conditions.MOVE_IN_FORMATION);
        (baseAgent as Agent).SetBaseMoveSpeed();
        
        if (baseAgent.HaveCondition(Conditions.AGENT_LINKED_TO_SIEGE))
            m_agent.targetSiege.RemoveLinkedAgent(m_agent);
    }
}
