using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class WaveTests
{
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
        Game.instance.NextPhase(false);

        CombatTests.Run(10f, () => scene.enemyManager.allArmiesSpawned);

        List<Agent> enemies = Game.instance.GetAllEnemies();
        Assert.NotEmpty(enemies);
        Assert.All(enemies, x => Assert.Equal(scene.enemyManager.startCell, Map.instance.GetCell(x.position)));
        Assert.Equal(2, scene.enemyManager.startCell.GetComponent<PathToPlayerArea>().pathLength);
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void SettingsGiveTheLastWaveAndTheDangerMultiplier()
    {
        Scene scene = Scene.Build();
        float knightDanger = scene.enemyManager.GetWaveDanger(3);
        NewGameSettings.s_currentGameSettings = new GameSettings { duration = GameDurationSetting.GD_15_DAYS, combatDifficulty = CombatDifficulty.VETERAN };
        scene.enemyManager.UpdateSettings();
        NewGameSettings.s_currentGameSettings = new GameSettings();

        Assert.Equal(15, scene.enemyManager.maxWave);
        Assert.Equal(knightDanger * 1.5f, scene.enemyManager.GetWaveDanger(3), 3);
    }

    [Fact]
    public void GreatDangerIsSplitOverNeighbouringCells()
    {
        Scene scene = Scene.Build();
        Engine.Step(0.05f);
        scene.enemyManager.TrySpawnEnemy(4500f);

        CombatTests.Run(10f, () => scene.enemyManager.allArmiesSpawned);

        HashSet<MapCell> cells = new HashSet<MapCell>();
        foreach (Agent enemy in Game.instance.GetAllEnemies())
            cells.Add(Map.instance.GetCell(enemy.position));
        Assert.Equal(2, cells.Count);
        Assert.Contains(scene.enemyManager.startCell, cells);
    }

    [Fact]
    public void WaveUsesOnlyRulesItsDangerAndFoundWallsAllow()
    {
        Scene scene = Scene.Build();
        scene.enemyRules.Add(new EnemySpawnRules { type = AgentType.LADDER, dangerCost = 20f });

        scene.enemyManager.waveDanger = 20f;
        Assert.Equal(new[] { AgentType.SPEARMAN }, scene.enemyManager.GetPossibleEnemyRules(Vector3.zero).ConvertAll(x => x.type));

        scene.enemyManager.waveDanger = 40f;
        scene.enemyManager.hidenSiegeLadderAgent.AddCondition(Conditions.HAVE_ENEMY_BUILDING);
        Assert.Equal(new[] { AgentType.SPEARMAN, AgentType.KNIGHT, AgentType.LADDER }, scene.enemyManager.GetPossibleEnemyRules(Vector3.zero).ConvertAll(x => x.type));
    }

    [Theory]
    [InlineData(1, false)]
    [InlineData(10, true)]
    public void NightEndsFiveSecondsAfterTheLastEnemyAndTheLastWaveWins(int wave, bool won)
    {
        Scene scene = Scene.Build();
        scene.enemyManager.wave = wave;
        Engine.Step(0.05f);
        Game.instance.NextPhase(false);
        CombatTests.Run(10f, () => scene.enemyManager.allArmiesSpawned);

        KillAll();
        CombatTests.Run(4.5f);
        Assert.False(SunAndMoon.instance.isDay);
        CombatTests.Run(1f);

        Assert.True(SunAndMoon.instance.isDay);
        Assert.Equal(wave + 1, scene.enemyManager.wave);
        Assert.Equal(won, TutorialGUI.instance.stage is TutorialGameWin);
    }
}
