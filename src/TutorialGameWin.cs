/// <summary>
/// A tutorial stage that adds nothing to the base stage's logging.
/// </summary>
public class TutorialGameWin : TutorialStage
{
}
