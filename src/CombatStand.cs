/*
 * Holds an agent in a locked combat stance facing its first listed enemy. It stays until enemies
 * have been absent or out of reach for a full second, or until the agent can engage. Exit releases
 * the lock after a delay, and only completion clears the alarm.
 */
using UnityEngine;

public class CombatStand : BaseTask
{
    const float MAX_TIME = 1f;

    float m_time;

    public static CombatStand Instance()
    {
        return new CombatStand();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        m_time = 0f;
        Agent agent = (Agent)baseAgent;

        // combat stand need always, event if seeker not found target
        agent.LockInPositionForCombat();
        agent.ResetRVORadius();

        if (baseAgent.animator)
            baseAgent.animator.PlayAnim(AgentAnimationType.COMBAT_STAND);

        agent.AddCondition(Conditions.COMBAT_ALLARMED);
        agent.AddCondition(Conditions.IN_COMBAT_STAND);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        // Being able to engage ends the stance as a failure, which leaves COMBAT_ALLARMED set.
        if(agent.canEngageEnemy)
            return TaskStatus.FAILED;
            
        if (agent.enemies.Count > 0 && agent.canAttackEnemiesInAgroRadius)
        {
            agent.RotateTowards(agent.enemies[0].position);
            // Each frame with a valid target resets the timer, so MAX_TIME counts only unbroken
            // quiet time.
            m_time = 0f;
        }
        else
        {
            m_time += Time.deltaTime;
            if (m_time > MAX_TIME)
                return TaskStatus.COMPLETED;
        }
                

        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        agent.ReleaseCombatLockWithDelay();
        agent.RemoveCondition(Conditions.IN_COMBAT_STAND);
    }

    public override void OnCompleted(BaseAgent baseAgent)
    {
        // MAX_TIME is elapsed
        baseAgent.RemoveCondition(Conditions.COMBAT_ALLARMED);
    }
}
