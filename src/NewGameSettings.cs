/// <summary>
/// Holds the game settings as one static, shared instance.
/// </summary>
public class NewGameSettings
{
    public static GameSettings s_currentGameSettings = new GameSettings();
}
