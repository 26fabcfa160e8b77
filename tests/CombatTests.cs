/*
 * Fights between orcs, the player's archers and buildings, run on the engine's clock. Most tests
 * start from QuietScene, spawn orcs north of the town, step until a condition holds or a time
 * limit passes, and then check targets, wall spots, damage timing, death handling and walking to
 * wall posts. Spawn delays an agent's startup until test values are written into its fields. Run
 * is shared with CatapultTests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CombatTests
{
    /// <summary>
    /// The condition is checked before each step, so Run takes no step when it already holds, and
    /// it stops at the time limit either way. Time.time comes from the engine, so the limit holds
    /// however many steps that takes.
    /// </summary>
    internal static void Run(float seconds, System.Func<bool> until = null)
    {
        float end = Time.time + seconds;
        while (Time.time < end && (until == null || !until()))
            Engine.Step(0.05f);
    }

    /// <summary>
    /// The town without its archers and with the day held, so only the test's orcs act.
    /// </summary>
    public static Scene QuietScene()
    {
        Scene scene = Scene.Build();
        Engine.SetField(scene.game, "m_autoChangeDayNight", false);
        // Destroy only queues each archer in Engine.doomed, so a step is taken before the scene is
        // returned.
        foreach (Agent archer in Game.instance.agents.ToArray())
            Object.Destroy(archer.gameObject);
        Engine.Step(0.05f);
        return scene;
    }

    static List<Agent> Orcs(Scene scene, int count, Vector3 position)
    {
        // Returns every enemy in the game, not just the ones spawned here, so the result is the
        // new orcs only in a scene that had none.
        scene.SpawnOrcs(count, position);
        return Game.instance.GetAllEnemies();
    }

    [Fact]
    public void OrcsBreakTheWallWhileArchersShootThem()
    {
        Scene scene = Scene.Build();
        // Orcs south of the town must break walls[4] within 60 s while at least one of them is
        // hurt by the archers.
        List<Agent> orcs = Orcs(scene, 4, new Vector3(0f, 0f, -30f));

        Run(60f, () => scene.walls[4].dead);

        Assert.True(scene.walls[4].dead);
        Assert.Contains(orcs, x => x.health < x.maxHealth);
        Assert.Empty(Engine.exceptions);
    }

    [Theory]
    [InlineData(false, "Wall 1")]
    [InlineData(true, "Hut")]
    public void OrcPicksReachableBuildingElseTheWallOnItsPathToTheCastle(bool hutOutside, string expected)
    {
        Scene scene = QuietScene();
        // A tavern at (6, 0, 26) is close to the orc's start at (0, 0, 30) and must be chosen over
        // "Wall 1", which is the target when no such building exists. Activate is called after
        // adding the building.
        if (hutOutside)
        {
            scene.Building<BaseBuilding>("Hut", BuildingType.TAVERN, new Vector3(6f, 0f, 26f), new Vector3(3f, 3f, 3f), 100f);
            scene.Activate();
        }
        Agent orc = Orcs(scene, 1, new Vector3(0f, 0f, 30f))[0];

        Run(3f);

        Assert.Equal(expected, orc.enemy.name);
        Assert.True(orc.HaveCondition(Conditions.HAVE_ENEMY_BUILDING));
    }

    [Fact]
    public void EachOrcClaimsItsOwnSpotAtTheWall()
    {
        Scene scene = QuietScene();
        List<Agent> orcs = Orcs(scene, 3, new Vector3(0f, 0f, 30f));

        // Once all three orcs are in attack radius, each must be the main agent of its own spot;
        // HashSet.Add returns false on a second orc with the same spot.
        Run(20f, () => orcs.TrueForAll(x => x.HaveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS)));

        HashSet<NearBuildingPosition> spots = new HashSet<NearBuildingPosition>();
        foreach (Agent orc in orcs)
        {
            Assert.True(orc.nearBuildingPosition.HaveMainAgent());
            Assert.True(spots.Add(orc.nearBuildingPosition));
        }
    }

    /// <summary>
    /// The prefab is deactivated first, so the clone is built inactive and its startup does not run
    /// while Scene.Set writes the name/value field pairs. Activating the clone afterwards starts it
    /// with those values, and the prefab is switched back on for later use.
    /// </summary>
    static Agent Spawn(GameObject prefab, Vector3 position, params object[] fields)
    {
        prefab.SetActive(false);
        Agent agent = Object.Instantiate(prefab, position, Quaternion.identity).GetComponent<Agent>();
        prefab.SetActive(true);
        Scene.Set(agent, fields);
        agent.gameObject.SetActive(true);
        return agent;
    }

    [Fact]
    public void OrcOnItsWayFightsTheGuardItMeetsThenGoesOnToTheWall()
    {
        Scene scene = QuietScene();
        Agent orc = Orcs(scene, 1, new Vector3(0f, 0f, 30f))[0];
        // A 10-health knight with agro radius 1 stands at z = 20 on the orc's path.
        Agent guard = Spawn(Scene.AgentPrefab<Agent>("Guard", PrototypeType.ARCHER, "m_agentType", AgentType.KNIGHT, "m_maxHealth", 10f, "m_agroRadius", 1f), new Vector3(0f, 0f, 20f));

        Run(15f, () => guard.dead);
        Assert.True(guard.dead);
        // The orc must still be north of z = 16 when the guard dies, so it stopped to fight rather
        // than walking past. Afterwards it must reach walls[1].
        Assert.True(orc.position.z > 16f);

        Run(15f, () => orc.HaveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS));
        Assert.Equal(scene.walls[1], orc.enemy);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void ArchersShootTheBuildingTheyAttack()
    {
        Scene scene = QuietScene();
        // An orc archer with attack radius 8 must shoot walls[1], while a player archer ordered to
        // the hut must hurt the hut.
        Agent orcArcher = Spawn(scene.archerPrefab, new Vector3(0f, 0f, 30f), "m_faction", Factions.ORCS, "m_attackRadius", 8f);
        BaseBuilding hut = scene.Building<BaseBuilding>("Hut", BuildingType.TAVERN, new Vector3(-30f, 0f, -20f), new Vector3(3f, 3f, 3f), 100f);
        scene.Activate();
        Agent archer = Spawn(scene.archerPrefab, new Vector3(-30f, 0f, -30f));
        archer.SetUserSelectedBuilding(hut);

        Run(20f, () => scene.walls[1].health < scene.walls[1].maxHealth && hut.health < hut.maxHealth);

        Assert.True(scene.walls[1].health < scene.walls[1].maxHealth);
        Assert.True(hut.health < hut.maxHealth);
        Assert.Equal(scene.walls[1], orcArcher.enemy);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void OrcThrownBackFromItsSpotHoldsOnlyTheNewOne()
    {
        Scene scene = QuietScene();
        Agent orc = Orcs(scene, 1, new Vector3(0f, 0f, 30f))[0];
        Run(20f, () => orc.HaveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS));
        NearBuildingPosition first = orc.nearBuildingPosition;

        // The direction (0, 1, 1) throws the orc upward and away from the wall, which lies south
        // of its start at z = 30.
        DamageData blast = new DamageData(orc, Scene.Damage(1f, 150f));
        blast.SetDamageDirrection(new Vector3(0f, 1f, 1f));
        orc.TakeDamage(blast);
        Run(20f, () => orc.nearBuildingPosition != first && orc.HaveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS));

        Assert.NotEqual(first, orc.nearBuildingPosition);
        // After being thrown back the orc takes a new spot, and exactly one spot on the wall may
        // be held, so the old one must have been released.
        Assert.Single(scene.walls[1].nearBuildingPositionsManager.shuffledPositions, x => x.HaveMainAgent());
    }

    [Fact]
    public void BlowsFallOncePerAttackTime()
    {
        Scene scene = QuietScene();
        Orcs(scene, 1, new Vector3(0f, 0f, 30f));
        BaseBuilding wall = scene.walls[1];
        List<float> blows = new List<float>();
        float health = wall.health;

        // Each drop in wall health within a step counts as a blow, stamped with the engine time.
        // Every blow must be exactly 15, at least 5 must land in 25 s, and blows must be 1.5 to
        // 2.5 s apart.
        float end = Time.time + 25f;
        while (Time.time < end)
        {
            Engine.Step(0.05f);
            if (wall.health < health)
            {
                Assert.Equal(15f, health - wall.health);
                blows.Add(Time.time);
                health = wall.health;
            }
        }

        Assert.True(blows.Count >= 5);
        for (int i = 1; i < blows.Count; i++)
            Assert.InRange(blows[i] - blows[i - 1], 1.5f, 2.5f);
    }

    [Fact]
    public void DeadOrcBecomesRagdollAndIsRemovedWhileArcherGoesToValhalla()
    {
        Scene scene = Scene.Build();
        Agent orc = Orcs(scene, 1, new Vector3(0f, 0f, 30f))[0];
        Agent archer = Game.instance.agents.Find(x => x.faction == Factions.PLAYER);
        Run(1f);

        orc.TakeDamage(new DamageData(1000f));
        archer.TakeDamage(new DamageData(1000f));
        Run(1f);

        Agent ancient = Object.Instantiate(Scene.AgentPrefab<Agent>("Ancient archer", PrototypeType.ARCHER, "m_agentType", AgentType.ANCIENT_ARCHER), Vector3.zero, Quaternion.identity).GetComponent<Agent>();
        Run(0.5f);
        ancient.TakeDamage(new DamageData(1000f));
        Run(0.5f);
        // Converting to bool is false once the object is destroyed, so the ancient archer must be
        // gone within 0.5 s, replaced by an object named "ANCIENT_ARCHER_APPEAR".
        Assert.False(ancient);
        Assert.True(GameObject.Find("ANCIENT_ARCHER_APPEAR"));
        // Instantiate appends "(Clone)" to the prefab name, and GameObject.Find only finds active
        // objects, so the orc's ragdoll must exist and be active.
        Assert.True(GameObject.Find("Orc ragdoll(Clone)"));
        Assert.True(orc);
        // A dead archer leaves the agent list at once, while the dead orc's object must survive
        // the first second and be destroyed within 5 more.
        Assert.DoesNotContain(archer, Game.instance.agents);

        Run(5f);
        Assert.False(orc);
        Assert.False(archer);
        Assert.DoesNotContain(orc, Game.instance.agents);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void PlayersOrderAndANewBuildingOverTheUnitDecideWhereItGoes()
    {
        Scene scene = QuietScene();
        Agent orc = Orcs(scene, 1, new Vector3(0f, 0f, 30f))[0];
        Run(3f);
        // The player's order must turn the orc from its own target to walls[6] within a second.
        orc.SetUserSelectedBuilding(scene.walls[6]);
        Run(1f);
        Assert.Equal(scene.walls[6], orc.enemy);

        BaseBuilding hut = scene.Building<BaseBuilding>("Hut", BuildingType.TAVERN, orc.position, new Vector3(4f, 3f, 4f), 100f);
        scene.Activate();
        // Placing a hut over the orc must set the condition as soon as Activate returns, with no
        // step taken. The orc must then leave the footprint within 4 s.
        Assert.True(orc.HaveCondition(Conditions.NEED_MOVE_FROME_PLACED_BUILDING));
        Run(4f, () => !hut.IsPointInFootprint(orc.position));
        Assert.False(hut.IsPointInFootprint(orc.position));
    }

    [Fact]
    public void ArcherAwayFromItsPostWalksBackToIt()
    {
        Scene scene = Scene.Build();
        Engine.SetField(scene.game, "m_autoChangeDayNight", false);
        Agent archer = Game.instance.agents.Find(x => x.agentType == AgentType.ARCHER);
        Run(1f);
        // Moving the archer to z = 5, off its post, must clear PLAYER_UNIT_ON_WALLS within 0.5 s.
        archer.navAI.Teleport(new Vector3(archer.position.x, 0f, 5f));
        Run(0.5f);
        Assert.False(archer.HaveCondition(Conditions.PLAYER_UNIT_ON_WALLS));

        Run(30f, () => archer.HaveCondition(Conditions.PLAYER_UNIT_ON_WALLS));

        // After walking back, the archer must stand within 1 unit of its post, and its wall path
        // must be cleared.
        Assert.True(Vector3.Distance(archer.position, archer.finalTargetWallPosition.position) < 1f);
        Assert.False(archer.onWallPath.pathSet);
    }

    [Fact]
    public void SoldierInTheTownWalksUpAndAlongTheWallToAPostOnTheFarSide()
    {
        Scene scene = QuietScene();
        CharacterWallPosition post = scene.wallPositions[35];
        Agent soldier = Object.Instantiate(scene.archerPrefab, new Vector3(-2f, 0f, -8f), Quaternion.identity).GetComponent<Agent>();
        // The private target post is set directly, so the soldier must climb from the town and
        // walk along the wall to post 35 within 40 s.
        Engine.SetField(soldier, "m_finalTargetWallPosition", post);

        Run(40f, () => soldier.HaveCondition(Conditions.PLAYER_UNIT_ON_WALLS));

        Assert.True(Vector3.Distance(soldier.position, post.position) < 1f);
        Assert.Empty(Engine.exceptions);
    }
}
