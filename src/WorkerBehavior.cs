/// <summary>
/// The worker's schedules: take a new work and change clothes there, train as a recruit, bring
/// meat home, hunt or walk to the prey, else stand.
/// </summary>
public class WorkerBehavior : BaseAIBehavior
{
    /// <summary>
    /// Shared interrupt sets: a running schedule counts as interrupted when any listed condition is
    /// among those checked.
    /// </summary>
    static readonly Conditions[] NONE = new Conditions[0];
    static readonly Conditions[] WORK = { Conditions.DEAD, Conditions.PUSHED_BACK, Conditions.WORKER_INTERRUPT };
    static readonly Conditions[] WALK_TO_ENEMY = { Conditions.DEAD, Conditions.PUSHED_BACK, Conditions.WORKER_INTERRUPT, Conditions.ENEMY_IN_ATTACK_RADIUS };
    /// <summary>
    /// IDLE gives way to a condition from every other schedule's needs, so standing ends once other
    /// work fits.
    /// </summary>
    static readonly Conditions[] IDLE = { Conditions.DEAD, Conditions.PUSHED_BACK, Conditions.WORKER_INTERRUPT, Conditions.WORKER_TRAINING,
        Conditions.ENEMY_IN_ATTACK_RADIUS, Conditions.HUNTER_WITH_MEAT, Conditions.COMBAT_ALLARMED };

    public WorkerBehavior()
    {
        // Death takes no interrupt conditions, and being pushed back gives way only to death.
        AddMainInterruption(ScheduleId.DEAD, new[] { Conditions.DEAD }, NONE, Dead.Instance());
        AddMainInterruption(ScheduleId.PUSHED_BACK, new[] { Conditions.PUSHED_BACK }, new[] { Conditions.DEAD }, InPhysicsSimulation.Instance());

        AddSchedule(ScheduleId.WORKER_TAKE_WORK, new[] { Conditions.WORKER_INTERRUPT }, WORK, WorkerMove.Instance(), ChangeClothes.Instance());
        // These needs hold all the melee training needs plus ARCHER_RECRUIT, so an archer recruit
        // in range fits both training schedules.
        AddSchedule(ScheduleId.RECRUIT_RANGED_TRAINING, new[] { Conditions.WORKER_TRAINING, Conditions.ENEMY_IN_ATTACK_RADIUS, Conditions.ARCHER_RECRUIT }, WORK,
            RecruitWaitRangedAttack.Instance(), RecruitRangedAttack.Instance());
        AddSchedule(ScheduleId.RECRUIT_MELEE_TRAINING, new[] { Conditions.WORKER_TRAINING, Conditions.ENEMY_IN_ATTACK_RADIUS }, WORK,
            RecruitWaitMeleeAttack.Instance(), RecruitMeleeAttack.Instance());
        // Walking to training gives way once the enemy is in attack radius, which is when the
        // training schedules can fit.
        AddSchedule(ScheduleId.RECRUIT_GO_TO_TRAINING, new[] { Conditions.WORKER_TRAINING }, WALK_TO_ENEMY, WorkerMove.Instance());
        AddSchedule(ScheduleId.HUNTER_BRING_MEAT, new[] { Conditions.HUNTER_WITH_MEAT }, WORK, WorkerMove.Instance(), ChangeClothes.Instance());
        // HUNT needs only ENEMY_IN_ATTACK_RADIUS, so a recruit in training who is in range also
        // fits it.
        AddSchedule(ScheduleId.HUNT, new[] { Conditions.ENEMY_IN_ATTACK_RADIUS }, WORK,
            HunterWaitRangedAttack.Instance(), HunterRangedAttack.Instance(), HunterWaitForArrowHit.Instance(), HunterMoveToShotAnimal.Instance());
        AddSchedule(ScheduleId.HUNTER_GO_TO_PREY, new[] { Conditions.COMBAT_ALLARMED }, WALK_TO_ENEMY, WorkerMove.Instance());
        // With no needs, Fits is true for every worker.
        AddSchedule(ScheduleId.IDLE, NONE, IDLE, Stand.Instance());
    }
}
