/*
 * Runs the ranged attack as recruit training for a worker at a barracks. Each Update steps the
 * shot first. It then fails when the workplace is dead or null or the barracks no longer queues
 * this worker's recruitData. Otherwise it advances training and passes on the shot's status.
 */
using UnityEngine;
using UnityEngine.Events;

using Action.Fsm;

public class RecruitRangedAttack : RangedAttack
{
    WorkerAgent m_worker;
    MilitaryBuilding m_targetBarrack;

    public static RecruitRangedAttack Instance()
    {
        return new RecruitRangedAttack();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);

        m_worker = (WorkerAgent)baseAgent;
        // Enter requires a WorkerAgent whose workplace is a MilitaryBuilding, or the casts throw.
        m_targetBarrack = (MilitaryBuilding)m_worker.workPlace;
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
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
        m_worker.ResetWork();
        // The worker gives up its work and thinks again on the next frame.
        m_worker.ThinkOnNextFrame();
    }

    public override void OnCompleted(BaseAgent baseAgent)
    {
        base.OnCompleted(baseAgent);
        // A finished shot lets the worker carry on with further ranged attacks.
        m_worker.canContinueRangedAttack = true;
    }

    public override void OnInterrupt(BaseAgent baseAgent)
    {
        base.OnInterrupt(baseAgent);
        // An interrupt keeps the work assignment and only frees the training place and clears the
        // conditions.
        m_worker.ResetTrainingPlace();
        baseAgent.RemoveCondition(Conditions.WORKER_TRAINING);
        baseAgent.RemoveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS);
        baseAgent.RemoveCondition(Conditions.WORKER_TRAINING);
    }
}
