using UnityEngine;

/// <summary>
/// Waits after a hunter's shot until the arrow hit is reported, or fails after 4 s.
/// </summary>
public class HunterWaitForArrowHit : Stand
{
    float m_waitTime;

    public static HunterWaitForArrowHit Instance()
    {
        return new HunterWaitForArrowHit();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        // Set before base.Enter so the base stand animation is not played.
        m_playStandAnim = false;

        base.Enter(baseAgent);
        m_waitTime = 4f; // in hunter calculate time of fly to animal and in worst case we can eat wheats (fast fix)

        // we need this anim, because agent can jump
        baseAgent.PlayAnimation(AgentAnimationType.COMBAT_STAND, 0f, 0f);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        m_waitTime -= Time.deltaTime;

        // sync with HunterMoveToShotAnimal
        if (baseAgent.HaveCondition(Conditions.HUNTER_NEED_GO_TO_SHOT_ANIMAL))
            return TaskStatus.COMPLETED;
        else if (m_waitTime < 0f)
        {
            ((WorkerAgent)baseAgent).ResetEnemyObject();
            return TaskStatus.FAILED;
        }

        return base.Update(baseAgent);
    }

    public override void Exit(BaseAgent baseAgent)
    {
        base.Exit(baseAgent);
    }
}
