/*
 * Performs one ranged attack. Enter plays the attack animation, using the catapult's own animation
 * for catapults and a shot force for other agents, and locks the agent in place. Update turns
 * toward the enemy until ATTACK_ENDED appears, then saves the attack time and completes. Exit
 * clears that flag and releases the lock after a delay.
 */
using Action.Fsm;
using UnityEngine;

public class RangedAttack : BaseTask
{
    public static RangedAttack Instance()
    {
        return new RangedAttack();
    }


    public override void Enter(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        agent.StopRunAnim();

        if (agent.agentType == AgentType.CATAPULT)
        {
            ((Catapult)agent).AttackAnim();
        }

        else
        {
            // Spread passed to GetArrowShotForce: 0.25 for most shooters, 0 for workers, and 0.75
            // for workers with ARCHER_RECRUIT.
            float randomUnitFactor = 0.25f;
            if(agent.isWorker)
            {
                randomUnitFactor = 0;
                if(agent.HaveCondition(Conditions.ARCHER_RECRUIT))
                {
                    randomUnitFactor = 0.75f;
                }
            }
            Vector3 shootForce = agent.GetArrowShotForce(true, randomUnitFactor);
            agent.PlayRangedAttackAnim(shootForce);
        }
        agent.LockInPositionForCombat();

        // In case if we reset after attack ended or something
        agent.RemoveCondition(Conditions.ATTACK_TIME);
        agent.RemoveCondition(Conditions.ATTACK_ENDED);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        if (agent.enemy)
        {
            agent.UpdateLastEnemyPos();
            agent.RotateTowards(agent.enemy.position, 1.0f);
        }
        if (agent.HaveCondition(Conditions.ATTACK_ENDED))
        {
            agent.SaveAttackTime();
            return TaskStatus.COMPLETED;
        }
        return TaskStatus.NOT_COMPLETED;
    }
    public override void Exit(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        agent.RemoveCondition(Conditions.ATTACK_ENDED);
        agent.ReleaseCombatLockWithDelay();
    }
}
