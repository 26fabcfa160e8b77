/// <summary>
/// The hidden siege agent idles until asked to find a wall from the start cell.
/// </summary>
public class EnemyManagerHidenSiegeAgentBehavior : BaseAIBehavior
{
    public EnemyManagerHidenSiegeAgentBehavior()
    {
        AddSchedule(ScheduleId.PICK_BUILDING, new[] { Conditions.CAN_ATTACK }, new Conditions[0], HidenSiegeAgentPickEnemyBuilding.Instance());
        AddSchedule(ScheduleId.IDLE, new Conditions[0], new[] { Conditions.CAN_ATTACK }, HidenSiegeAgentIdle.Instance());
    }
}
