/*
 * Siege tests place a ladder or ram at z = 30, facing toward the origin, with orc helpers spawned
 * 3 units behind it. They then run the simulation and check the results: the ladder links the
 * outside and inside path graphs, helpers fill only the free places, and the formation limit
 * holds. They also check that losing helpers stops or breaks the siege, that a ladder at the wall
 * claims its wall zone, and that escorts are released when the ram arrives. A helper is any agent
 * carrying NEAR_SIEGE.
 */
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SiegeTests
{
    /// <summary>
    /// Instantiates the prefab at z = 30 turned toward -z and spawns the given number of orcs at z
    /// = 33, just behind it. A count of 0 lets a test add orcs later.
    /// </summary>
    static T Siege<T>(Scene scene, GameObject prefab, int helpers) where T : SiegeBase
    {
        T siege = Object.Instantiate(prefab, new Vector3(0f, 0f, 30f), Quaternion.LookRotation(Vector3.back)).GetComponent<T>();
        scene.SpawnOrcs(helpers, new Vector3(0f, 0f, 33f));
        return siege;
    }

    /// <summary>
    /// Scans every agent in the game for NEAR_SIEGE, so the count covers all sieges in the scene,
    /// not just one.
    /// </summary>
    static List<Agent> Helpers()
    {
        return Game.instance.agents.FindAll(x => x.HaveCondition(Conditions.NEAR_SIEGE));
    }

    [Fact]
    public void LadderReachesTheWallAndItsWalkwayJoinsIt()
    {
        Scene scene = CombatTests.QuietScene();
        SiegeLadder ladder = Siege<SiegeLadder>(scene, scene.ladderPrefab, 2);
        GraphNode outside = AstarPath.active.GetNearest(new Vector3(0f, 0f, 20f)).node;
        GraphNode inside = AstarPath.active.GetNearest(new Vector3(0f, 0f, 8f)).node;
        // Before the ladder arrives, the node at z = 20 outside and the node at z = 8 inside
        // cannot be joined by a path. The later check that they can be is what proves the ladder's
        // walkway linked them.
        Assert.False(PathUtilities.IsPathPossible(outside, inside));

        CombatTests.Run(40f, () => ladder.HaveCondition(Conditions.SIEGE_GRAPH_UPDATED));

        // The ladder's enemy must be the second wall segment, and that segment must gain an
        // on-wall position connected to a node named "Ladder top".
        Assert.Equal(scene.walls[1], ladder.enemy);
        Assert.True(ladder.HaveCondition(Conditions.SIEGE_INACTIVE));
        Assert.Contains(scene.walls[1].onWallPositionsList, x => x.connections.Exists(c => c.name == "Ladder top"));
        Assert.True(PathUtilities.IsPathPossible(outside, inside));
        // Once the ladder is in place, no agent is still counted as a helper and the ladder itself
        // stays alive.
        Assert.Empty(Helpers());
        Assert.False(ladder.dead);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void HelpersTakeTheFreePlacesAndTheSiegeMovesOnlyWithThem()
    {
        Scene scene = CombatTests.QuietScene();
        SiegeLadder ladder = Siege<SiegeLadder>(scene, scene.ladderPrefab, 0);
        CombatTests.Run(2f);
        // With no helpers the ladder is flagged as unable to move and stays exactly at its spawn
        // point after 2 s.
        Assert.True(ladder.HaveCondition(Conditions.SIEGE_CANT_MOVE));
        Assert.Equal(new Vector3(0f, 0f, 30f), ladder.position);

        scene.SpawnOrcs(4, new Vector3(0f, 0f, 33f));
        // Four orcs are offered but the wait ends as soon as two carry NEAR_SIEGE. The following
        // asserts show that the ladder takes no more than those two.
        CombatTests.Run(6f, () => Helpers().Count == 2);

        Assert.Equal(2, Helpers().Count);
        // With both places taken there is no free place left and the ladder stops asking for
        // agents.
        Assert.Null(ladder.GetFreeAgentPlace());
        Assert.False(ladder.needAgent);
        CombatTests.Run(2f);
        Assert.False(ladder.HaveCondition(Conditions.SIEGE_CANT_MOVE));
        // Two more seconds with its helpers must move the ladder at least one unit toward the
        // wall, from z = 30 to below 29.
        Assert.True(ladder.position.z < 29f);
    }

    [Fact]
    public void FormationTakesNoMoreThanItsLimit()
    {
        Scene scene = CombatTests.QuietScene();
        Ram ram = Siege<Ram>(scene, scene.ramPrefab, 0);
        // The limit is set before any agent is offered, so every AddLinkedAgent call is checked
        // against a cap of 2.
        ram.SetMaxAgentsInFormation(2);
        CombatTests.Run(1f);
        scene.SpawnOrcs(4, new Vector3(0f, 0f, 36f));
        // Every enemy is offered to the ram; the ram itself is skipped in case it appears among
        // the enemies.
        foreach (Agent orc in Game.instance.GetAllEnemies())
        {
            if (orc != ram)
                ram.AddLinkedAgent(orc);
        }

        // Four orcs offered and only two accepted: the count stays at 2, no more can be added, and
        // exactly two agents carry AGENT_LINKED_TO_SIEGE.
        Assert.Equal(2, ram.linkedAgentCount);
        Assert.False(ram.canAddLinkedAgent);
        Assert.Equal(2, Game.instance.agents.FindAll(x => x.HaveCondition(Conditions.AGENT_LINKED_TO_SIEGE)).Count);
    }

    [Fact]
    public void LadderBreaksWhenItLosesItsHelpersAwayFromTheWall()
    {
        Scene scene = CombatTests.QuietScene();
        SiegeLadder ladder = Siege<SiegeLadder>(scene, scene.ladderPrefab, 2);
        CombatTests.Run(6f, () => Helpers().Count == 2);

        // Losing the first of two helpers leaves the ladder standing; losing the second while
        // still away from the wall destroys it.
        ladder.KillOneHelperAgent();
        Assert.False(ladder.dead);

        ladder.KillOneHelperAgent();
        Assert.True(ladder.dead);
    }

    [Fact]
    public void DeadHelpersLeaveTheRamWhichStopsAndTakesNewOnes()
    {
        Scene scene = CombatTests.QuietScene();
        Ram ram = Siege<Ram>(scene, scene.ramPrefab, 4);
        CombatTests.Run(6f, () => Helpers().Count == 4);
        CombatTests.Run(1f);
        // The helper list is captured before the kills, so the same four agents can be checked
        // afterwards.
        List<Agent> helpers = Helpers();

        ram.KillOneHelperAgent();
        ram.KillOneHelperAgent();
        // Each KillOneHelperAgent call kills a different helper: two calls leave exactly two dead.
        Assert.Equal(2, helpers.FindAll(x => x.dead).Count);
        ram.KillOneHelperAgent();
        ram.KillOneHelperAgent();
        Assert.True(helpers.TrueForAll(x => x.dead));
        // With every helper dead the ram cannot move, has no enemy and asks for agents again.
        Assert.True(ram.HaveCondition(Conditions.SIEGE_CANT_MOVE));
        Assert.Null(ram.enemy);
        Assert.True(ram.needAgent);

        // Replacements spawn 3 units behind the ram's current position rather than its spawn
        // point, and all four new helpers must be alive.
        scene.SpawnOrcs(4, ram.position + new Vector3(0f, 0f, 3f));
        CombatTests.Run(6f, () => Helpers().Count == 4);
        Assert.Equal(4, Helpers().FindAll(x => !x.dead).Count);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void LadderAtTheWallClaimsTheSpotsOfItsWallZone()
    {
        Scene scene = CombatTests.QuietScene();
        SiegeLadder ladder = Siege<SiegeLadder>(scene, scene.ladderPrefab, 2);
        CombatTests.Run(40f, () => ladder.HaveCondition(Conditions.SIEGE_STAND_NEAR_WALL));

        Assert.True(ladder.positionNearWallBlocked);
        // Every near-building position on walls 0 to 2 must hold a main agent. Wall 6, outside the
        // claimed zone, must keep at least one free position.
        foreach (BaseWallSegment wall in new[] { scene.walls[0], scene.walls[1], scene.walls[2] })
            Assert.All(wall.nearBuildingPositionsManager.shuffledPositions, x => Assert.True(x.HaveMainAgent()));
        Assert.Contains(scene.walls[6].nearBuildingPositionsManager.shuffledPositions, x => x.free);
    }

    [Fact]
    public void EscortsFollowTheRamAndAreReleasedWhenItArrives()
    {
        Scene scene = CombatTests.QuietScene();
        Ram ram = Siege<Ram>(scene, scene.ramPrefab, 4);
        CombatTests.Run(4f, () => Helpers().Count == 4);
        scene.SpawnOrcs(3, new Vector3(0f, 0f, 36f));
        // The escorts are the three new orcs: every enemy except the ram and its four NEAR_SIEGE
        // helpers.
        List<Agent> escorts = Game.instance.GetAllEnemies().FindAll(x => x != ram && !x.HaveCondition(Conditions.NEAR_SIEGE));
        escorts.ForEach(x => x.SetInstantSiege(ram));

        CombatTests.Run(5f, () => escorts.TrueForAll(x => x.HaveCondition(Conditions.MOVE_IN_FORMATION)));
        // After the escorts join the formation they are linked to the ram, raising its linked
        // count to 3. After 8 s more their max speed must equal the ram's.
        Assert.All(escorts, x => Assert.Equal(ram, x.linkedSiege));
        Assert.Equal(3, ram.linkedAgentCount);
        CombatTests.Run(8f);
        Assert.All(escorts, x => Assert.Equal(ram.navAI.maxSpeed, x.navAI.maxSpeed));

        // Once the ram has an enemy within attack radius, every escort must have been unlinked.
        CombatTests.Run(30f, () => ram.HaveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS));
        Assert.All(escorts, x => Assert.Null(x.linkedSiege));
        Assert.Empty(Engine.exceptions);
    }
}
