public enum SiegeType
{
    NONE
}
