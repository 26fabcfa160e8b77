/// <summary>
/// How many days a game lasts, or no limit; GameSettings defaults to ten.
/// </summary>
public enum GameDurationSetting
{
    GD_10_DAYS,
    GD_15_DAYS,
    GD_20_DAYS,
    GD_25_DAYS,
    GD_30_DAYS,
    GD_UNLIMITED_DAYS
}
