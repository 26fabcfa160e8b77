/*
 * Holds a siege in place while SIEGE_CANT_MOVE is set. Enter turns off navigation movement and
 * stops the siege. Update completes once the condition clears, and Exit turns movement back on.
 */
using Action.Fsm;
using UnityEngine;

public class SiegeCantMove : BaseTask
{
    public static SiegeCantMove Instance()
    {
        return new SiegeCantMove();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        baseAgent.EnableNavAIMovement(false);
		baseAgent.StopInPosition();
	}

	public override TaskStatus Update(BaseAgent baseAgent)
    {
        if(!baseAgent.HaveCondition(Conditions.SIEGE_CANT_MOVE))
        {
            return TaskStatus.COMPLETED;
        }

        return TaskStatus.NOT_COMPLETED;
	}

    public override void Exit(BaseAgent baseAgent)
    {
        baseAgent.EnableNavAIMovement(true);
    }
}
