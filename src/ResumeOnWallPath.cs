/*
 * Sends an agent back toward its stored final wall position. Update fails if that position is
 * null. It completes once both HAVE_ON_WALL_PATH and PATH_FOUND hold, and otherwise keeps waiting.
 */
using UnityEngine;
using UnityEngine.Assertions;

public class ResumeOnWallPath : BaseTask
{
    Agent m_agent;
    public static ResumeOnWallPath Instance()
    {
        return new ResumeOnWallPath();
    }


    public override void Enter(BaseAgent baseAgent)
    {
        m_agent = (Agent) baseAgent;
        // Without a final wall position Update fails the task.
        if (m_agent.finalTargetWallPosition != null)
            m_agent.SetTargetPos(m_agent.finalTargetWallPosition.unitsGraphNodePosition, true);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if (m_agent.finalTargetWallPosition == null)
        {
            return TaskStatus.FAILED;
        }
        if (baseAgent.HaveCondition(Conditions.HAVE_ON_WALL_PATH) && baseAgent.HaveCondition(Conditions.PATH_FOUND))
        {
            return TaskStatus.COMPLETED;
        }
        
        return TaskStatus.NOT_COMPLETED;
    }
    
}
