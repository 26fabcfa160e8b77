/// <summary>
/// Base movement task. Enter starts the run animation when m_playRunAnimOnEnter allows it and turns
/// on automatic repathing. Update blends the run animation while m_updateRunAnimBlend is set, and
/// completes once a path exists and its end is reached. Completion clears NEED_MOVE_TO_TARGET and
/// WORKER_MOVE_FROM_USER_INPUT and calls OnMoveCompleted. Exit calls OnSomeMoveTaskExit only while
/// a target move is pending and not user-driven, then turns repathing off and clears the
/// move-request conditions.
/// </summary>
public class Move : BaseTask
{
    public static Move Instance()
    {
        return new Move();
    }     

    public override void Enter(BaseAgent baseAgent)
    {
        m_updateRunAnimBlend = true;
        if(m_playRunAnimOnEnter)
            PlayRunAnim(baseAgent);

        baseAgent.needAutoRepath = true;
        baseAgent.RemoveCondition(Conditions.NEED_MOVE_TO_INPUT_POSITION);
    }
    
    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if(m_updateRunAnimBlend)
            baseAgent.UpdateRunAnimBlend();

        if (baseAgent.pathFound && baseAgent.navAI.reachedEndOfPath)
        {
            baseAgent.RemoveCondition(Conditions.CAN_ATTACK_WHILE_MOVING);
            return TaskStatus.COMPLETED;
        }

        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {
        if(!baseAgent.HaveCondition(Conditions.WORKER_MOVE_FROM_USER_INPUT) && baseAgent.HaveCondition(Conditions.NEED_MOVE_TO_TARGET))
        {
            baseAgent.OnSomeMoveTaskExit();
        }

        baseAgent.needAutoRepath = false;
        baseAgent.RemoveCondition(Conditions.NEED_MOVE_TO_INPUT_POSITION);
        baseAgent.RemoveCondition(Conditions.NEED_MOVE_FROME_PLACED_BUILDING);
    }

    public override void OnCompleted(BaseAgent baseAgent)
    {
        baseAgent.RemoveCondition(Conditions.NEED_MOVE_TO_TARGET);
        baseAgent.RemoveCondition(Conditions.WORKER_MOVE_FROM_USER_INPUT);
        baseAgent.OnMoveCompleted();
    }
    
    protected void PlayRunAnim(BaseAgent baseAgent)
    {
        baseAgent.PlayRunAnim();
    }
    
    protected bool m_playRunAnimOnEnter = true;
    protected bool m_updateRunAnimBlend = true;
}
