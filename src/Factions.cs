/// <summary>
/// Sides an agent can belong to; Game treats ORCS as the enemy side.
/// </summary>
public enum Factions
{
    ORCS,
    PLAYER
}
