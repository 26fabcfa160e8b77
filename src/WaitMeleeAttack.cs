/// <summary>
/// Stands facing the enemy until the next attack is due; fails when the enemy dies or leaves the
/// attack radius.
/// </summary>
public class WaitMeleeAttack : BaseTask
{
    public static WaitMeleeAttack Instance()
    {
        return new WaitMeleeAttack();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        agent.LockInPositionForCombat();
        if (agent.animator)
            agent.animator.PlayAnim(AgentAnimationType.COMBAT_STAND);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        // The enemy check comes first, so the radius test and the turning never see a dead or
        // missing enemy.
        Agent agent = (Agent)baseAgent;
        if (agent.EnemyDeadOrNull() || !agent.IsAgentInAttackRadius(agent.enemy))
            return TaskStatus.FAILED;

        agent.RotateTowards(agent.enemy.position, 0.5f);
        // Completes once the agent gains ATTACK_TIME; until then it keeps turning toward the
        // enemy.
        if (agent.HaveCondition(Conditions.ATTACK_TIME))
            return TaskStatus.COMPLETED;

        return TaskStatus.NOT_COMPLETED;
    }

    /// <summary>
    /// Schedule calls Exit after completion, failure and interruption alike, so each of these
    /// releases the combat lock, with a delay.
    /// </summary>
    public override void Exit(BaseAgent baseAgent)
    {
        ((Agent)baseAgent).ReleaseCombatLockWithDelay();
    }

    public override void OnFailed(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        // A dead or missing enemy is dropped, while a living one out of reach only loses the
        // in-radius condition.
        if (agent.EnemyDeadOrNull())
            agent.ResetEnemyObject();
        else
            agent.RemoveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS);
    }
}
