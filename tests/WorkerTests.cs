/*
 * Worker tests run in a scene built with the game's m_autoChangeDayNight field cleared. A worker's
 * clothes come from its workplace or builder target, and a worker registered at a workplace is not
 * selectable on its own. The tests also cover hunters taking meat home, recruits freed when
 * training fails, and a hunter dropping prey after a missed shot.
 */
using UnityEngine;
using GPUInstancer.CrowdAnimations;
using Xunit;

[Collection("Engine")]
public class WorkerTests
{
    static Scene DayScene()
    {
        Scene scene = Scene.Build();
        Engine.SetField(scene.game, "m_autoChangeDayNight", false);
        return scene;
    }

    /// <summary>
    /// Clothes are read as the prototype name of the first GPUICrowdPrefab found on the worker or
    /// its children, for example "HUNTER".
    /// </summary>
    static string Clothes(WorkerAgent worker)
    {
        return worker.GetComponentInChildren<GPUICrowdPrefab>().prefabPrototype.name;
    }

    static bool Selectable(WorkerAgent worker)
    {
        return ((ISelectable)worker).IsCanBeSelected();
    }

    [Fact]
    public void WorkersDressARecruitTrainsAndAHunterBringsMeatHome()
    {
        Scene scene = DayScene();
        WorkerAgent hunter = scene.hunter;
        bool meat = false;
        // The meat flag is latched with |=, so the wait ends only after the hunter has carried
        // meat and then dropped it, and the recruit has left its workplace.
        CombatTests.Run(60f, () =>
        {
            meat |= hunter.HaveCondition(Conditions.HUNTER_WITH_MEAT);
            return meat && !hunter.HaveCondition(Conditions.HUNTER_WITH_MEAT) && scene.recruit.workPlace == null;
        });

        WorkerAgent lumberjack = GameObject.Find("Worker 1").GetComponent<WorkerAgent>();
        Assert.Equal("LUMBERJACK", Clothes(lumberjack));
        // A lumberjack registered at its workplace is not selectable. The freed recruit is back in
        // PEON clothes and selectable, and the barrack's audio has played at least three times.
        Assert.False(Selectable(lumberjack));
        Assert.True(scene.barrack.GetComponentInChildren<AudioSource>().playCount >= 3);
        Assert.Equal("PEON", Clothes(scene.recruit));
        Assert.True(Selectable(scene.recruit));
        Assert.True(meat);
        Assert.Equal("HUNTER", Clothes(hunter));
        Assert.Contains(hunter, scene.hunterHut.workers);
        // Fewer than three animals must remain on the hunting ground.
        Assert.True(scene.huntingGround.animals.Count < 3);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void WorkersWithNoWorkplaceStayWhereTheyAreAndDressAsWorkerOrBuilder()
    {
        Scene scene = DayScene();
        WorkerAgent worker = GameObject.Find("Worker 1").GetComponent<WorkerAgent>();
        WorkerAgent builder = GameObject.Find("Worker 2").GetComponent<WorkerAgent>();
        // Both workers lose their workplaces once the first one is dressed as a lumberjack. Given
        // the castle as builder target, the second turns BUILDER while the first reverts to PEON
        // within 2 s.
        CombatTests.Run(10f, () => Clothes(worker) == "LUMBERJACK");
        worker.SetWorkPlace(null);
        builder.SetWorkPlace(null);
        builder.builderTarget = scene.castle;

        CombatTests.Run(2f);

        Assert.Equal("PEON", Clothes(worker));
        Assert.Equal("BUILDER", Clothes(builder));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AHunterWalksOutToPreyBeyondItsShotAndBringsItsMeatHome()
    {
        Scene scene = DayScene();
        WorkerAgent hunter = scene.hunter;
        // Agro radius 25 and attack radius 3 force the hunter to walk out toward prey before it
        // can shoot.
        Engine.SetField(hunter, "m_agroRadius", 25f);
        Engine.SetField(hunter, "m_attackRadius", 3f);
        bool meat = false;

        CombatTests.Run(60f, () => (meat |= hunter.HaveCondition(Conditions.HUNTER_WITH_MEAT)) && !hunter.HaveCondition(Conditions.HUNTER_WITH_MEAT));

        Assert.True(meat);
        Assert.False(hunter.HaveCondition(Conditions.HUNTER_WITH_MEAT));
        Assert.True(scene.huntingGround.animals.Count < 3);
    }

    [Theory]
    [InlineData(BuildingType.MINING_STONE, false, "GOLD_MINER")]
    [InlineData(BuildingType.SAWMILL, true, "BUILDER")]
    public void TheWorkplaceGivesTheRoleUnlessABuilderTargetComesFirst(BuildingType type, bool builder, string clothes)
    {
        Scene scene = DayScene();
        // The workplace stands 4 units from the worker. In the builder case the same building is
        // also the builder target, set before Activate.
        BaseBuilding place = scene.Building<BaseBuilding>("Place", type, new Vector3(20f, 0f, -22f), new Vector3(3f, 3f, 3f), 100f);
        WorkerAgent worker = scene.Worker("Worker", scene.workerPrefab, new Vector3(16f, 0f, -22f), place, new RecruitData { type = AgentType.KNIGTS2H });
        if (builder)
            worker.builderTarget = place;
        scene.Activate();

        CombatTests.Run(10f, () => worker.HaveCondition(Conditions.WORKER_CLOTHES_CHANGED));

        // A builder is not registered at the workplace, so it stays selectable on its own.
        Assert.Equal(clothes, Clothes(worker));
        Assert.Equal(!builder, place.workers.Contains(worker));
        Assert.Equal(builder, Selectable(worker));
    }

    [Theory]
    [InlineData(false, true)]
    [InlineData(true, false)]
    public void TrainingFailsWhenTheBarrackDiesOrTheRecruitLeavesTheQueueAndTheWorkerIsFreed(bool ranged, bool barrackDies)
    {
        Scene scene = DayScene();
        MilitaryBuilding barrack = scene.barrack;
        WorkerAgent recruit = scene.recruit;
        // The ranged case builds an archery barrack and queues an archer. The recruit is created
        // with that same RecruitData, so removing recruit.recruitData later matches the queued
        // entry.
        if (ranged)
        {
            barrack = scene.Barrack("Archery", BuildingType.BARRACK_RANGED, new Vector3(20f, 0f, -22f));
            RecruitData archer = new RecruitData { type = AgentType.ARCHER };
            barrack.AddRecruitInQue(archer);
            recruit = scene.Worker("Archer recruit", scene.hunterPrefab, new Vector3(16f, 0f, -22f), barrack, archer);
            scene.Activate();
        }
        AgentAnimationType attack = ranged ? AgentAnimationType.RANGED_ATTACK : AgentAnimationType.MELEE_ATTACK;
        // Training is detected by the recruit playing its melee or ranged attack animation.
        CombatTests.Run(20f, () => recruit.animator.currentAnim == attack);
        Assert.Equal(attack, recruit.animator.currentAnim);
        CombatTests.Run(1f);

        // Either the barrack takes 1000 damage or the recruit's entry leaves the queue. Within 0.5
        // s the recruit must lose its workplace and its enemy and go back to PEON clothes.
        if (barrackDies)
            barrack.TakeDamage(new DamageData(1000f));
        else
            barrack.RemoveRecruitFromQue(recruit.recruitData);
        CombatTests.Run(0.5f);

        Assert.Null(recruit.workPlace);
        Assert.DoesNotContain(recruit, barrack.workers);
        Assert.False(recruit.enemy);
        Assert.Equal("PEON", Clothes(recruit));
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void AHunterWhoseArrowMissesDropsItsPreyFourSecondsAfterTheShot()
    {
        Scene scene = DayScene();
        WorkerAgent hunter = scene.hunter;
        Engine.Step(0.05f);
        // Every animal's capsule collider is turned off, so the shot misses as this test requires.
        foreach (WildAnimal animal in Game.instance.animals)
            animal.GetComponent<CapsuleCollider>().enabled = false;

        CombatTests.Run(20f, () => hunter.animator.currentAnim == AgentAnimationType.RANGED_ATTACK);
        AliveObject prey = hunter.enemy;
        // The time is taken when the attack animation starts. The hunter must drop its prey 4.5 to
        // 5 s later, with the prey still alive and HUNTER_NEED_GO_TO_SHOT_ANIMAL cleared.
        float shot = Time.time;
        CombatTests.Run(10f, () => !hunter.enemy);

        Assert.InRange(Time.time - shot, 4.5f, 5f);
        Assert.False(prey.dead);
        Assert.False(hunter.HaveCondition(Conditions.HUNTER_NEED_GO_TO_SHOT_ANIMAL));
    }
}
