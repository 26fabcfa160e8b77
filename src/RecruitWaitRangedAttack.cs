/*
 * Wraps the wait before a ranged shot for a recruit in training. After the wait logic runs, Update
 * fails if the workplace is gone or its queue lacks this worker's recruitData. Otherwise it
 * advances training and returns the wait's status.
 */
using UnityEngine;
using UnityEngine.Events;

using Action.Fsm;

public class RecruitWaitRangedAttack : WaitRangedAttack
{
    WorkerAgent m_worker;
    MilitaryBuilding m_targetBarrack;

    public static RecruitWaitRangedAttack Instance()
    {
        return new RecruitWaitRangedAttack();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);

        m_worker = (WorkerAgent)baseAgent;
        // Cached once on Enter. The workplace must be a MilitaryBuilding, or the cast throws.
        m_targetBarrack = (MilitaryBuilding)m_worker.workPlace;
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        // The wait steps before the checks, so it still advances on the frame the task fails.
        var taskStatus = base.Update(baseAgent);
        if (m_worker.IsWorkingBuildingDeadOrNull())
        {
            return TaskStatus.FAILED;
        }
        if (!m_targetBarrack.HaveRecruitInQue(m_worker.recruitData))
        {
            return TaskStatus.FAILED;
        }

        m_worker.UpdateRecruitTraining();
        return taskStatus;
    }

    public override void OnFailed(BaseAgent baseAgent)
    {
        base.OnFailed(baseAgent);
        // On failure the worker drops its work and re-plans on the next frame.
        m_worker.ResetWork();
        m_worker.ThinkOnNextFrame();
    }
    public override void OnInterrupt(BaseAgent baseAgent)
    {
        base.OnInterrupt(baseAgent);
        // An interrupt releases only the training place and conditions, keeping the work.
        m_worker.ResetTrainingPlace();
        baseAgent.RemoveCondition(Conditions.WORKER_TRAINING);
        baseAgent.RemoveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS);
        baseAgent.RemoveCondition(Conditions.WORKER_TRAINING);
    }
}
