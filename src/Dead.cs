/*
 * Handles an agent's death. It builds a ragdoll, or for an ancient archer plays an effect and
 * removes the model. A player soldier is then sent to Valhala; any other body is frozen and
 * destroyed after its dead time. The task never completes; it ends through destruction or the
 * Valhala hand-off.
 */
using UnityEngine;

public class Dead : BaseTask
{
    float time = 1f;
    bool m_destroyed;
    bool m_canGoToValhala;

    public static Dead Instance()
    {
        return new Dead();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        // desrtoy time
        time = baseAgent.deadTime;

        Agent agent = baseAgent as Agent;
        // isAncientArcher is true only for a non-null agent, so agent.position in the effect call
        // is never read through null.
        bool isAncientArcher = agent != null && agent.agentType == AgentType.ANCIENT_ARCHER;

        if(!isAncientArcher)
        {
            // create ragdoll from model
            baseAgent.CreateRagdoll();
        }
        else
        {
            FXManager.instance.CreateFX(FX_TYPE.ANCIENT_ARCHER_APPEAR, agent.position);
            baseAgent.DestroyModel();
            time = 0f; // destroy baseAgent immidiatly
        }

        m_canGoToValhala = false;
        if (agent)
        {
            agent.RestoreTagAndWalkable();
            agent.EnableCollider(false);

            // check can go in valhala
            m_canGoToValhala = agent.faction == Factions.PLAYER && !agent.isWorker && !isAncientArcher;
        }
        
        if (m_canGoToValhala)
            GoToValhala(baseAgent);
        else
        {
            // not move
            baseAgent.EnableNavAIMovement(false);

            // we should other can't destroy our RVO
            baseAgent.rvo.enabled = false;
        }
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        // With a deadTime of 3, the body lies for about three seconds. An ancient archer's zero
        // time destroys it on the first Update.
        if(m_canGoToValhala == false && !m_destroyed)
        {
            time -= Time.deltaTime;
            if (time <= 0f)
                baseAgent.DestroyNow();
        }

        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {
        
    }

    void GoToValhala(BaseAgent baseAgent)
    {
        m_destroyed = true;
        ((Agent)baseAgent).GoToValhala();
    }
}
