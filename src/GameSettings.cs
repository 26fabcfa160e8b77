/// <summary>
/// Chosen game length and combat difficulty, defaulting to ten days and KNIGHT.
/// </summary>
[System.Serializable]
public class GameSettings
{
    public GameDurationSetting duration = GameDurationSetting.GD_10_DAYS;
    public CombatDifficulty combatDifficulty = CombatDifficulty.KNIGHT;
}
