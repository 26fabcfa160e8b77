/*
 * Walks a hunter to the animal it shot and plays a one-second pickup animation there. On
 * completion it turns the hunter into one carrying meat. Exit releases the animal's
 * ANIMAL_DONT_DESTROY_AGENT hold, clears the enemy and removes HUNTER_NEED_GO_TO_SHOT_ANIMAL.
 */
using UnityEngine;

public class HunterMoveToShotAnimal : WorkerMove
{
    WorkerAgent m_worker;
    bool m_meatTakeStarted;
    float m_meatTakeTime;
    

    public static HunterMoveToShotAnimal Instance()
    {
        return new HunterMoveToShotAnimal();
    }
    
    public override void Enter(BaseAgent agent)
    {
        base.Enter(agent);
        m_worker = (WorkerAgent)agent;
        m_meatTakeTime = 0;
        m_meatTakeStarted = false;

        // Without an enemy, the hunter is sent to its own position, and the pickup still follows
        // once the move completes.
        if (m_worker.enemy)
            m_worker.MoveToPoint(m_worker.enemy.position);
        else
            m_worker.MoveToPoint(m_worker.position);
    }

    public override TaskStatus Update(BaseAgent agent)
    {
        TaskStatus taskStatus = TaskStatus.NOT_COMPLETED;

        // Once the pickup starts, the base move is no longer polled, and only the timer decides
        // completion.
        if(!m_meatTakeStarted)
            taskStatus = base.Update(agent);

        if(m_meatTakeStarted || taskStatus == TaskStatus.COMPLETED)
        {
            taskStatus = TaskStatus.NOT_COMPLETED;

            if (!m_meatTakeStarted)
            {
                m_meatTakeStarted = true;
                agent.PlayAnimation(AgentAnimationType.MAN_TAKE_WHEAT);
            }

            if(m_meatTakeStarted)
                m_meatTakeTime += Time.deltaTime;

            // Completes on the first frame the summed pickup time passes one second; the arrival
            // frame already adds its own delta.
            if(m_meatTakeTime > 1f)
                taskStatus = TaskStatus.COMPLETED;
        }
        
        return taskStatus;
    }

    public override void Exit(BaseAgent agent)
    {
        base.Exit(agent);
        m_worker.SetMoveSpeedMultiplier(1f);

        if (m_worker.enemy)
        {
            m_worker.enemy.RemoveCondition(Conditions.ANIMAL_DONT_DESTROY_AGENT);
            m_worker.ResetEnemyObject();
        }

        m_worker.RemoveCondition(Conditions.HUNTER_NEED_GO_TO_SHOT_ANIMAL);
    }

    public override void OnCompleted(BaseAgent baseAgent)
    {
        m_worker.AddCondition(Conditions.HUNTER_WITH_MEAT);
        m_worker.BecomeHunterWithMeat();
    }
}
