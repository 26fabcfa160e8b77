/// <summary>
/// A siege engine waits for helpers, then picks an enemy building, drives to it and batters it.
/// </summary>
public class BaseSiegeBehavior : BaseAIBehavior
{
    /// <summary>
    /// Schedules that only death interrupts.
    /// </summary>
    static readonly Conditions[] HURT = { Conditions.DEAD };
    /// <summary>
    /// Movement schedules also stop when the engine can't move.
    /// </summary>
    static readonly Conditions[] STOPPED = { Conditions.DEAD, Conditions.SIEGE_CANT_MOVE };

    public BaseSiegeBehavior()
    {
        // Death interrupts every schedule.
        AddMainInterruption(ScheduleId.DEAD, new[] { Conditions.DEAD }, new Conditions[0], Dead.Instance());
        AddSchedule(ScheduleId.SIEGE_CANT_MOVE, new[] { Conditions.SIEGE_CANT_MOVE }, HURT, SiegeCantMove.Instance());
        // Attacking needs both a target building and being within attack radius; it waits first,
        // then strikes.
        AddSchedule(ScheduleId.ATTACK_BUILDING, new[] { Conditions.HAVE_ENEMY_BUILDING, Conditions.ENEMY_IN_ATTACK_RADIUS }, STOPPED, WaitMeleeAttack.Instance(), MeleeAttack.Instance());
        AddSchedule(ScheduleId.APPROACH_BUILDING, new[] { Conditions.HAVE_ENEMY_BUILDING }, STOPPED, SiegeApproachEnemyBuilding.Instance());
        // Picking a building is followed straight away by approaching it within the same schedule.
        AddSchedule(ScheduleId.PICK_BUILDING, new[] { Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING }, STOPPED, PickEnemyBuilding.Instance(), SiegeApproachEnemyBuilding.Instance());
        // Idle needs no condition and ends on death, on getting stuck, or when a building search
        // becomes possible.
        AddSchedule(ScheduleId.IDLE, new Conditions[0], new[] { Conditions.DEAD, Conditions.SIEGE_CANT_MOVE, Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING }, Stand.Instance());
    }
}
