/*
 * Walks an agent to a free place at its target siege engine. On arrival it registers the agent as
 * a helper and sets NEAR_SIEGE and STAND_NEAR_SIEGE. Enter reserves the place and raises speed by
 * half. Update fails once the siege is gone or dead, and otherwise keeps renewing the target. Exit
 * restores normal speed.
 */
using UnityEngine;

public class GoToSiege : Move
{
    Agent m_agent;
    SiegeAgentPlace m_place;

    public static GoToSiege Instance()
    {
        return new GoToSiege();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);
        m_agent = baseAgent as Agent;

        if (m_agent.targetSiege != null)
        {
            // m_place stays null when Enter finds no target siege; Update then fails on its null
            // check before m_place is read.
            m_place = m_agent.targetSiege.GetFreeAgentPlace();
            m_agent.targetSiege.AddAgentInWay(m_agent, m_place);

            m_agent.SetTargetPos(m_place.position, false);
            m_agent.DisableRVO();

            // go faster (need other agents catch up)
            m_agent.SetMoveSpeedMultiplier(1.5f);
        }
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if(m_agent.targetSiege==null || m_agent.targetSiege.dead)
            return TaskStatus.FAILED;

        TaskStatus status = base.Update(baseAgent);
        if (status == TaskStatus.COMPLETED)
        {
            m_agent.targetSiege.AddHelperAgents(m_agent);
            baseAgent.AddCondition(Conditions.NEAR_SIEGE);
            baseAgent.AddCondition(Conditions.STAND_NEAR_SIEGE);
        }
        else
            baseAgent.SetTargetPos(m_place.position, true);

        return status;
    }

    public override void OnInterrupt(BaseAgent baseAgent)
    {
        base.OnInterrupt(baseAgent);
    }

    public override void Exit(BaseAgent baseAgent)
    {
        base.Exit(baseAgent);
        baseAgent.RemoveCondition(Conditions.HAVE_SIEGE_WICH_NEED_AGENT);
        m_agent.SetMoveSpeedMultiplier(1f);
    }
}
