/// <summary>
/// The combat unit's schedules, most urgent first.
/// </summary>
public class AgentBehavior : BaseAIBehavior
{
    /// <summary>
    /// Empty list, used where a schedule needs no conditions or has no interrupting ones.
    /// </summary>
    protected static readonly Conditions[] NONE = new Conditions[0];
    /// <summary>
    /// HURT interrupts on death or push-back; FIGHT adds an enemy in attack radius; BUILDING also
    /// adds a changed target building and a siege that needs the agent.
    /// </summary>
    protected static readonly Conditions[] HURT = { Conditions.DEAD, Conditions.PUSHED_BACK };
    static readonly Conditions[] FIGHT = { Conditions.DEAD, Conditions.PUSHED_BACK, Conditions.HAVE_ENEMIES_IN_ATTACK_RADIUS };
    static readonly Conditions[] BUILDING = { Conditions.DEAD, Conditions.PUSHED_BACK, Conditions.ENEMY_BUILDING_CHANGED, Conditions.HAVE_SIEGE_WICH_NEED_AGENT, Conditions.HAVE_ENEMIES_IN_ATTACK_RADIUS };
    /// <summary>
    /// The conditions that end idle standing; each one is needed by some schedule listed above
    /// IDLE.
    /// </summary>
    static readonly Conditions[] ANY_WORK = { Conditions.DEAD, Conditions.PUSHED_BACK, Conditions.HAVE_ENEMIES_IN_ATTACK_RADIUS,
        Conditions.COMBAT_ALLARMED, Conditions.HAVE_ENEMY_BUILDING, Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING, Conditions.ENEMY_BUILDING_CHANGED,
        Conditions.HAVE_SIEGE_WICH_NEED_AGENT, Conditions.NEED_MOVE_FROME_PLACED_BUILDING, Conditions.OUT_OF_STAND_POSITION,
        Conditions.HAVE_ON_WALL_PATH, Conditions.ENEMY_HAVE_FREE_PLACE_IN_SIEGE_FORMATION, Conditions.HAVE_FORMATION };

    public AgentBehavior()
    {
        // Main interruptions are a separate list; push-back is interrupted only by death.
        AddMainInterruption(ScheduleId.DEAD, new[] { Conditions.DEAD }, NONE, Dead.Instance());
        AddMainInterruption(ScheduleId.PUSHED_BACK, new[] { Conditions.PUSHED_BACK }, new[] { Conditions.DEAD }, InPhysicsSimulation.Instance());

        // Order is priority, since the first schedule that fits wins: leaving a placed building
        // and a player-set target come before fighting.
        AddSchedule(ScheduleId.MOVE_FROM_PLACED_BUILDING, new[] { Conditions.NEED_MOVE_FROME_PLACED_BUILDING }, HURT, MoveFromPlacedBuilding.Instance());
        AddSchedule(ScheduleId.PLAYER_SET_ENEMY_BUILDING, new[] { Conditions.ENEMY_BUILDING_CHANGED }, BUILDING, PlayerSetEnemyBuilding.Instance(), ApproachEnemyBuilding.Instance());
        AddSchedule(ScheduleId.GO_TO_SIEGE, new[] { Conditions.HAVE_SIEGE_WICH_NEED_AGENT }, HURT, GoToSiege.Instance());
        // Standing near a siege also ends when the agent can search for a closest building.
        AddSchedule(ScheduleId.STAND_NEAR_SIEGE, new[] { Conditions.STAND_NEAR_SIEGE }, new[] { Conditions.DEAD, Conditions.PUSHED_BACK, Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING }, Stand.Instance());
        // Ranged is listed before melee with one extra needed condition, so ranged attackers match
        // here and all other agents fall through to MELEE_ATTACK.
        AddSchedule(ScheduleId.RANGED_ATTACK, new[] { Conditions.HAVE_ENEMIES_IN_ATTACK_RADIUS, Conditions.RANGED_ATTACKER }, HURT, WaitRangedAttack.Instance(), RangedAttack.Instance());
        AddSchedule(ScheduleId.MELEE_ATTACK, new[] { Conditions.HAVE_ENEMIES_IN_ATTACK_RADIUS }, HURT, WaitMeleeAttack.Instance(), MeleeAttack.Instance());
        AddSchedule(ScheduleId.COMBAT_STAND, new[] { Conditions.COMBAT_ALLARMED }, HURT, CombatStand.Instance());
        AddSchedule(ScheduleId.RETURN_ON_POSITION, new[] { Conditions.OUT_OF_STAND_POSITION }, FIGHT, ReturnOnPosition.Instance(), MoveCombatAgent.Instance());
        AddSchedule(ScheduleId.RESUME_ON_WALL_PATH, new[] { Conditions.HAVE_ON_WALL_PATH }, FIGHT, ResumeOnWallPath.Instance(), MoveCombatAgent.Instance());
        // Checked before the plain formation move, so a siege-linked agent that has a formation
        // moves in the siege formation.
        AddSchedule(ScheduleId.MOVE_IN_SIEGE_FORMATION, new[] { Conditions.AGENT_LINKED_TO_SIEGE, Conditions.HAVE_FORMATION }, FIGHT, MoveInSiegeFormation.Instance());
        AddSchedule(ScheduleId.MOVE_IN_FORMATION, new[] { Conditions.HAVE_FORMATION, Conditions.NEED_MOVE_IN_FORMATION }, FIGHT, MoveInFormation.Instance());
        AddSchedule(ScheduleId.PICK_SIEGE_FORMATION, new[] { Conditions.CAN_BE_LINKED_TO_SIEGE, Conditions.ENEMY_HAVE_FREE_PLACE_IN_SIEGE_FORMATION }, HURT, PickSiegeFormation.Instance());
        // Both ATTACK_BUILDING entries share one id; the ranged one comes first, as with unit
        // attacks, and BUILDING lets an enemy in attack radius interrupt it.
        AddSchedule(ScheduleId.ATTACK_BUILDING, new[] { Conditions.HAVE_ENEMY_BUILDING, Conditions.ENEMY_IN_ATTACK_RADIUS, Conditions.RANGED_ATTACKER }, BUILDING, WaitRangedAttack.Instance(), RangedAttack.Instance());
        AddSchedule(ScheduleId.ATTACK_BUILDING, new[] { Conditions.HAVE_ENEMY_BUILDING, Conditions.ENEMY_IN_ATTACK_RADIUS }, BUILDING, WaitMeleeAttack.Instance(), MeleeAttack.Instance());
        AddSchedule(ScheduleId.APPROACH_BUILDING, new[] { Conditions.HAVE_ENEMY_BUILDING }, BUILDING, ApproachEnemyBuilding.Instance());
        AddSchedule(ScheduleId.PICK_BUILDING, new[] { Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING }, BUILDING, PickEnemyBuilding.Instance(), ApproachEnemyBuilding.Instance());
        // Fallback with no needed conditions, tried last.
        AddSchedule(ScheduleId.IDLE, NONE, ANY_WORK, Stand.Instance());
    }
}
