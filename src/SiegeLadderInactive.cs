/*
 * Stops a ladder and releases the agents linked to it, using SiegeCantMove's Enter and Exit.
 * Update always returns NOT_COMPLETED, so this task never completes or fails by itself.
 */
using Action.Fsm;

public class SiegeLadderInactive : SiegeCantMove
{
    public static SiegeLadderInactive Instance()
    {
        return new SiegeLadderInactive();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);
        SiegeLadderBase siegeLadderBase = baseAgent as SiegeLadderBase;
        siegeLadderBase.ReleaseAgents();
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {
        base.Exit(baseAgent);
    }
}
