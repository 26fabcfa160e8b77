using UnityEngine;
using UnityEngine.Events;

using Action.Fsm;

// When agent was pulled out of it's defense position and is defeating enemy or going after it,
// After combat reaches zero (when enemy dies or runs away) agent is set to return on original position.
public class ReturnOnPosition : BaseTask
{
    public static ReturnOnPosition Instance()
    {
        return new ReturnOnPosition();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        Agent agent = (Agent)baseAgent;
        // Completes at once; the movement itself is left to navAI after this path request.
        agent.SetTargetPos(agent.GetPositionBeforeCombat(), false);
        agent.navAI.SearchPath();

        agent.RemoveCondition(Conditions.OUT_OF_STAND_POSITION);
    }
    public override TaskStatus Update(BaseAgent baseAgent)
    {
        return TaskStatus.COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {

    }
}
