/// <summary>
/// Stands still in the stand animation; it never completes by itself.
/// </summary>
public class Stand : LookAtTarget
{
    protected bool m_playStandAnim = true;

    public static new Stand Instance()
    {
        return new Stand();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);
        baseAgent.StopRunAnim();
        if (m_playStandAnim)
            baseAgent.PlayStandAnim();
    }
}
