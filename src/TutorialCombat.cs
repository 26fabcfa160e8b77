/// <summary>
/// A tutorial stage that sets a static flag when it begins.
/// </summary>
public class TutorialCombat : TutorialStage
{
    public static bool STARTED;

    public override void Begin()
    {
        base.Begin();
        STARTED = true;
    }
}
