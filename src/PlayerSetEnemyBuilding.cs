/*
 * Makes the player-selected building the agent's enemy on Enter. Status reporting is left to
 * BaseTask.
 */
using Action.Fsm;

public class PlayerSetEnemyBuilding : BaseTask
{
    public static PlayerSetEnemyBuilding Instance()
    {
        return new PlayerSetEnemyBuilding();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);

        (baseAgent as Agent).SetEnemy((baseAgent as Agent).userSelectedBuilding);
    }
}
