/// <summary>
/// Combat difficulty levels a GameSettings can hold, declared in alphabetical order.
/// </summary>
public enum CombatDifficulty
{
    DIVINITY,
    HAPPY_SHEEP,
    HERO,
    KING,
    KNIGHT,
    RECRUIT,
    VETERAN,
    VILLAGER
}
