/// <summary>
/// The wait between shots; it keeps the enemy's last position for the next aim.
/// </summary>
public class WaitRangedAttack : WaitMeleeAttack
{
    public static new WaitRangedAttack Instance()
    {
        return new WaitRangedAttack();
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        ((Agent)baseAgent).UpdateLastEnemyPos();
        return base.Update(baseAgent);
    }
}
