/*
 * Tests drive the scene's enemy manager through nightfall spawning, game settings, splitting of
 * large danger, danger after a temporary wave and filtering of spawn rules. They also check the
 * end of night after the last kill, fixed army data, debug agents and the night-time value.
 * Several rely on the console log and on the static current game settings.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WaveTests
{
    /// <summary>
    /// 10000 damage is applied to each enemy to clear the field at once.
    /// </summary>
    static void KillAll()
    {
        foreach (Agent enemy in Game.instance.GetAllEnemies())
            enemy.TakeDamage(new DamageData(10000f));
    }

    [Fact]
    public void NightfallSpawnsTheWaveInTheStartCell()
    {
        Scene scene = Scene.Build();
        Engine.Step(0.05f);
        // NextPhase(false) starts the night, and the test waits until every army has been spawned.
        Game.instance.NextPhase(false);

        CombatTests.Run(10f, () => scene.enemyManager.allArmiesSpawned);

        List<Agent> enemies = Game.instance.GetAllEnemies();
        Assert.NotEmpty(enemies);
        // Every enemy must stand in the manager's start cell, whose path to the player area is two
        // long in this scene.
        Assert.All(enemies, x => Assert.Equal(scene.enemyManager.startCell, Map.instance.GetCell(x.position)));
        Assert.Equal(2, scene.enemyManager.startCell.GetComponent<PathToPlayerArea>().pathLength);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SettingsGiveTheLastWaveAndTheDangerMultiplier()
    {
        Scene scene = Scene.Build();
        // The wave 3 danger is read under default settings first. The static settings are restored
        // straight after UpdateSettings, so later tests see defaults.
        float knightDanger = scene.enemyManager.GetWaveDanger(3);
        NewGameSettings.s_currentGameSettings = new GameSettings { duration = GameDurationSetting.GD_15_DAYS, combatDifficulty = CombatDifficulty.VETERAN };
        scene.enemyManager.UpdateSettings();
        NewGameSettings.s_currentGameSettings = new GameSettings();

        Assert.Equal(15, scene.enemyManager.maxWave);
        // A 15-day veteran game ends at wave 15, and its wave 3 danger is 1.5 times the default,
        // compared to three decimals.
        Assert.Equal(knightDanger * 1.5f, scene.enemyManager.GetWaveDanger(3), 3);
    }

    [Fact]
    public void GreatDangerIsSplitOverNeighbouringCells()
    {
        Scene scene = Scene.Build();
        Engine.Step(0.05f);
        System.IO.StringWriter output = new System.IO.StringWriter();
        System.IO.TextWriter console = System.Console.Out;
        // Console output is captured so the army log lines can be read, then restored even before
        // the assertions run.
        System.Console.SetOut(output);
        scene.enemyManager.TrySpawnEnemy(4500f);
        CombatTests.Run(10f, () => scene.enemyManager.allArmiesSpawned);
        System.Console.SetOut(console);

        // 4500 danger must yield exactly two army lines of 2250.0 each, and the two lines must
        // differ.
        string[] armies = System.Array.FindAll(output.ToString().Split('\n'), x => x.StartsWith("Enemy army of danger 2250.0"));
        Assert.Equal(2, armies.Length);
        Assert.NotEqual(armies[0], armies[1]);
    }

    [Fact]
    public void NightAfterATemporaryWaveTakesItsOwnWaveDanger()
    {
        Scene scene = Scene.Build();
        Engine.Step(0.05f);
        // A temporary wave of 50 danger is spawned. The next night must then use wave 2's danger,
        // not the temporary value.
        scene.enemyManager.TrySpawnEnemy(50f, true);
        CombatTests.Run(10f, () => scene.enemyManager.allArmiesSpawned);

        scene.enemyManager.PrepareNextNight();

        Assert.Equal(scene.enemyManager.GetWaveDanger(2), scene.enemyManager.waveDanger);
    }

    [Fact]
    public void WaveUsesOnlyRulesItsDangerAndFoundWallsAllow()
    {
        Scene scene = Scene.Build();

        // At 20 danger only spearmen qualify; at 40 knights and rams join. Ladders appear only
        // once the hidden ladder agent has HAVE_ENEMY_BUILDING.
        scene.enemyManager.waveDanger = 20f;
        Assert.Equal(new[] { AgentType.SPEARMAN }, Types(scene.enemyManager.GetPossibleEnemyRules(Vector3.zero)));

        scene.enemyManager.waveDanger = 40f;
        Assert.Equal(new[] { AgentType.KNIGHT, AgentType.RAM, AgentType.SPEARMAN }, Types(scene.enemyManager.GetPossibleEnemyRules(Vector3.zero)));
        scene.enemyManager.hidenSiegeLadderAgent.AddCondition(Conditions.HAVE_ENEMY_BUILDING);
        Assert.Equal(new[] { AgentType.KNIGHT, AgentType.LADDER, AgentType.RAM, AgentType.SPEARMAN }, Types(scene.enemyManager.GetPossibleEnemyRules(Vector3.zero)));
    }

    /// <summary>
    /// Types are sorted by enum value so the comparison does not depend on rule order.
    /// </summary>
    static List<AgentType> Types(List<EnemySpawnRules> rules)
    {
        List<AgentType> types = rules.ConvertAll(x => x.type);
        types.Sort();
        return types;
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(10, true)]
    public void NightEndsFiveSecondsAfterTheLastEnemyAndTheLastWaveWins(int wave, bool won)
    {
        Scene scene = Scene.Build();
        // The wave is set before the first step and before night starts.
        scene.enemyManager.wave = wave;
        Engine.Step(0.05f);
        Game.instance.NextPhase(false);
        CombatTests.Run(10f, () => scene.enemyManager.allArmiesSpawned);

        KillAll();
        // Still night 4.5 s after the kills but day after 5.5 s, so night ends in that window. The
        // wave counter advances by one, and only wave 10 shows the win stage.
        CombatTests.Run(4.5f);
        Assert.False(SunAndMoon.instance.isDay);
        CombatTests.Run(1f);

        Assert.True(SunAndMoon.instance.isDay);
        Assert.Equal(wave + 1, scene.enemyManager.wave);
        Assert.Equal(won, TutorialGUI.instance.stage is TutorialGameWin);
    }

    [Fact]
    public void FixedArmyDebugAgentsAndNightTime()
    {
        Scene scene = Scene.Build();
        Engine.Step(0.05f);
        // A one-line army of three knights is built in memory and spawned directly.
        EnemyArmyData data = ScriptableObject.CreateInstance<EnemyArmyData>();
        EnemyLineData line = ScriptableObject.CreateInstance<EnemyLineData>();
        line.enemyType = AgentType.KNIGHT;
        line.agentsCount = 3;
        data.lines.Add(line);

        scene.enemyManager.SpawnEnemies(data);
        CombatTests.Run(1f);
        Assert.Equal(3, Game.instance.GetAllEnemies().FindAll(x => x.agentType == AgentType.KNIGHT).Count);

        scene.enemyManager.CreateDebugAgent(AgentType.SPEARMAN, 2, 3f, new Vector3(30f, 0f, 30f));
        scene.enemyManager.CreateDebugAgent(AgentType.CATAPULT, 2, 3f, new Vector3(30f, 0f, 30f));
        Assert.Equal(5, Game.instance.GetAllEnemies().Count);
        // The night time must equal 30 + 3·10/15 + 2·4/15, about 32.533, to three decimals.
        Assert.Equal(30f + 3 * 10f / 15 + 2 * 4f / 15, scene.enemyManager.GetNightTime(), 3);
    }
}
