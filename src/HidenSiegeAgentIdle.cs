/*
 * Keeps a hidden siege agent idle with no end: Enter and Exit do nothing and Update never
 * finishes.
 */
using UnityEngine;

public class HidenSiegeAgentIdle : BaseTask
{
    public static HidenSiegeAgentIdle Instance()
    {
        return new HidenSiegeAgentIdle();
    }

    public override void Enter(BaseAgent baseAgent)
    {
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {

    }
}
