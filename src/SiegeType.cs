/// <summary>
/// The siege machine kinds: ladder, siege tower and ram.
/// </summary>
public enum SiegeType
{
    LADDER,
    SIEGE_TOWER,
    RAM
}
