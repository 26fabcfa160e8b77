/*
 * Runs the melee attack as recruit training for a worker. Each Update lets the attack step first.
 * It then fails if the workplace is dead or null or no longer queues this worker's recruitData.
 * Otherwise it advances training and returns the attack's status.
 */
using UnityEngine;
using UnityEngine.Events;

using Action.Fsm;

public class RecruitMeleeAttack : MeleeAttack
{
    WorkerAgent m_worker;
    MilitaryBuilding m_targetBarrack;

    public static RecruitMeleeAttack Instance()
    {
        return new RecruitMeleeAttack();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);

        m_worker = (WorkerAgent)baseAgent;
        // The workplace must be a MilitaryBuilding, or this cast throws.
        m_targetBarrack = (MilitaryBuilding)m_worker.workPlace;
    }
    public override TaskStatus Update(BaseAgent baseAgent)
    {
        // base.Update runs before the checks, so the attack advances even on the frame the task
        // fails.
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
        // On failure the work assignment is dropped and the worker re-plans on the next frame.
        m_worker.ResetWork();
        m_worker.ThinkOnNextFrame();
    }

    public override void OnInterrupt(BaseAgent baseAgent)
    {
        base.OnInterrupt(baseAgent);
        // An interrupt frees the training place and clears the training conditions but, unlike
        // OnFailed, keeps the work assignment.
        m_worker.ResetTrainingPlace();
        baseAgent.RemoveCondition(Conditions.WORKER_TRAINING);
        baseAgent.RemoveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS);
        baseAgent.RemoveCondition(Conditions.WORKER_TRAINING);
    }
}
