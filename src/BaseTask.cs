/// <summary>
/// Base of agent tasks. Enter, Update and Exit form the run cycle, and the On hooks report the
/// outcome. Every default does nothing, except Update, which completes at once.
/// </summary>
public class BaseTask
{
    public virtual void Enter(BaseAgent baseAgent) {}
    public virtual TaskStatus Update(BaseAgent baseAgent) { return TaskStatus.COMPLETED; }
    public virtual void Exit(BaseAgent baseAgent) {}

    public virtual void OnInterrupt(BaseAgent baseAgent) {}
    public virtual void OnCompleted(BaseAgent baseAgent) {}
    public virtual void OnFailed(BaseAgent baseAgent) {}
    
    public virtual void OnDrawGizmos() {}
    public virtual void OnDrawGizmosSelected() {}
}
