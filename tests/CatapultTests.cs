/*
 * Checks the catapult's shells against orcs, the player's units and buildings. DropShell clones
 * the catapult's shell prefab at a chosen point. One test lets the catapult fire at orcs on its
 * own, another triggers a shell's landing directly, and the last drops a shell onto a wall. The
 * blast test expects damage of 30 × (1 − distance / 4), so nothing 4 units or more from the
 * landing point is hurt.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class CatapultTests
{
    static CatapultaShell DropShell(Scene scene, Vector3 position)
    {
        // m_arrowPrefab is private and declared on Agent, so it is read by reflection from the
        // catapult through that type.
        GameObject shellPrefab = (GameObject)typeof(Agent).GetField("m_arrowPrefab", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene.catapult);
        CatapultaShell shell = Object.Instantiate(shellPrefab, position, Quaternion.identity).GetComponent<CatapultaShell>();
        shell.SetCatapult(scene.catapult);
        return shell;
    }

    [Fact]
    public void CatapultShellsLandOnTheOrcsAndThrowThemBack()
    {
        Scene scene = Scene.Build();
        // Holding the time of day keeps day and night changes out of the test.
        Engine.SetField(scene.game, "m_autoChangeDayNight", false);
        scene.SpawnOrcs(3, new Vector3(-20f, 0f, 30f));

        // Waits up to 15 s for any enemy to be pushed back by a shell.
        CombatTests.Run(15f, () => Game.instance.GetAllEnemies().Exists(x => x.HaveCondition(Conditions.PUSHED_BACK)));

        Agent thrown = Game.instance.GetAllEnemies().Find(x => x.HaveCondition(Conditions.PUSHED_BACK));
        Assert.True(thrown.health < thrown.maxHealth);
        CombatTests.Run(6f, () => !thrown.HaveCondition(Conditions.PUSHED_BACK));
        Assert.False(thrown.HaveCondition(Conditions.PUSHED_BACK));
        // Once the push-back ends, the orc must no longer have a rigidBody.
        Assert.Null(thrown.rigidBody);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void BlastHurtsOrcsByDistanceOnceAndSparesThePlayersUnitsAndTheEdge()
    {
        Scene scene = CombatTests.QuietScene();
        // Orcs 0, 3 and 5.05 units along x from the drop point: the last is just beyond the 4-unit
        // blast radius, so it must take no damage and not be pushed back.
        scene.SpawnOrcs(1, new Vector3(30f, 0f, 30f));
        scene.SpawnOrcs(1, new Vector3(33f, 0f, 30f));
        scene.SpawnOrcs(1, new Vector3(35.05f, 0f, 30f));
        // A player's archer about 1.4 units from the drop point must be untouched, since the blast
        // hurts only orcs.
        Agent archer = Object.Instantiate(scene.archerPrefab, new Vector3(31f, 0f, 31f), Quaternion.identity).GetComponent<Agent>();
        Agent near = Game.instance.GetAllEnemies()[0];
        Agent far = Game.instance.GetAllEnemies()[1];
        Agent edge = Game.instance.GetAllEnemies()[2];
        Engine.Step(0.05f);

        CatapultaShell shell = DropShell(scene, new Vector3(30f, 0.5f, 30f));
        // One step lets the shell move before its position is read as the landing point; calling
        // the private OnCollisionEnter once with a terrain collision makes the damage depend on
        // exactly that point.
        Engine.Step(0.05f);
        MethodInfo onCollision = typeof(CatapultaShell).GetMethod("OnCollisionEnter", BindingFlags.NonPublic | BindingFlags.Instance);
        Vector3 drop = shell.transform.position;
        onCollision.Invoke(shell, new object[] { new Collision { gameObject = scene.terrain.gameObject } });

        // Precision 1 compares to one decimal place. For example, an orc 3 units from the landing
        // point loses 30 × (1 − 3 / 4) = 7.5.
        Assert.Equal(near.maxHealth - 30f * (1f - Vector3.Distance(near.position, drop) / 4f), near.health, 1);
        Assert.Equal(far.maxHealth - 30f * (1f - Vector3.Distance(far.position, drop) / 4f), far.health, 1);
        Assert.True(near.health < far.health);
        Assert.Equal(edge.maxHealth, edge.health);
        Assert.False(edge.HaveCondition(Conditions.PUSHED_BACK));
        Assert.Equal(archer.maxHealth, archer.health);
    }

    [Fact]
    public void ShellLandingOnABuildingDamagesIt()
    {
        Scene scene = CombatTests.QuietScene();
        BaseBuilding wall = scene.walls[6];
        // A shell 5 units above the wall must fall onto it within 2 s and take exactly 30 from its
        // health.
        DropShell(scene, wall.position + new Vector3(0f, 5f, 0f));

        CombatTests.Run(2f);

        Assert.Equal(wall.maxHealth - 30f, wall.health);
    }
}
