/// <summary>
/// Animation clip names; PlayAnim finds a clip by the member's name.
/// </summary>
public enum AgentAnimationType
{
    COMBAT_STAND,
    EAT,
    GO_TO_SLEEP,
    MAN_TAKE_WHEAT,
    RUN,
    SLEEP,
    STAND,
    WALK,
    MELEE_ATTACK,
    RANGED_ATTACK
}
