/// <summary>
/// A ladder or tower drives to a wall with its helpers, stands against it until its walkway joins
/// the wall, then stays there inactive.
/// </summary>
public class LadderSiegeBehavior : BaseAIBehavior
{
    /// <summary>
    /// Schedules that only death interrupts.
    /// </summary>
    static readonly Conditions[] HURT = { Conditions.DEAD };
    /// <summary>
    /// Movement also stops when stuck or once the engine is inactive.
    /// </summary>
    static readonly Conditions[] STOPPED = { Conditions.DEAD, Conditions.SIEGE_CANT_MOVE, Conditions.SIEGE_INACTIVE };

    public LadderSiegeBehavior()
    {
        AddMainInterruption(ScheduleId.DEAD, new[] { Conditions.DEAD }, new Conditions[0], Dead.Instance());
        // Inactivity is final: only death ends this schedule.
        AddSchedule(ScheduleId.SIEGE_INACTIVE, new[] { Conditions.SIEGE_INACTIVE }, HURT, SiegeLadderInactive.Instance());
        // Standing at the wall is interrupted only by death, so getting stuck there does not stop
        // it.
        AddSchedule(ScheduleId.SIEGE_STAND_NEAR_WALL, new[] { Conditions.HAVE_ENEMY_BUILDING, Conditions.ENEMY_IN_ATTACK_RADIUS }, HURT, SiegeStandNearWall.Instance());
        // Being stuck gives way to death or to becoming inactive.
        AddSchedule(ScheduleId.SIEGE_CANT_MOVE, new[] { Conditions.SIEGE_CANT_MOVE }, new[] { Conditions.DEAD, Conditions.SIEGE_INACTIVE }, SiegeCantMove.Instance());
        AddSchedule(ScheduleId.APPROACH_BUILDING, new[] { Conditions.HAVE_ENEMY_BUILDING }, STOPPED, SiegeApproachEnemyBuilding.Instance());
        AddSchedule(ScheduleId.PICK_BUILDING, new[] { Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING }, STOPPED, PickEnemyBuilding.Instance(), SiegeApproachEnemyBuilding.Instance());
        // Idle needs no condition and yields to any of the listed conditions.
        AddSchedule(ScheduleId.IDLE, new Conditions[0], new[] { Conditions.DEAD, Conditions.SIEGE_CANT_MOVE, Conditions.SIEGE_INACTIVE, Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING }, Stand.Instance());
    }
}
