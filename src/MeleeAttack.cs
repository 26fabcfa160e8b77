/*
 * Plays one melee swing while the agent is locked in place and turning toward its enemy, and
 * completes when ATTACK_ENDED appears, recording the attack time. Enter clears ATTACK_TIME and
 * ATTACK_ENDED, so a leftover flag cannot end the new swing at once. Exit clears ATTACK_ENDED
 * again and releases the lock after a delay.
 */
using UnityEngine;

public class MeleeAttack : BaseTask
{
    public static MeleeAttack Instance()
    {
        return new MeleeAttack();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;

        agent.MeleeAttackAnim();
        agent.StopRunAnim();
        agent.LockInPositionForCombat();

        agent.RemoveCondition(Conditions.ATTACK_TIME);
        agent.RemoveCondition(Conditions.ATTACK_ENDED);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;

        if (agent.enemy)
            agent.RotateTowards(agent.enemy.position, 0.5f);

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

    public override void OnInterrupt(BaseAgent baseAgent)
    {
        base.OnInterrupt(baseAgent);
    }
}
