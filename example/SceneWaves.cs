/*
 * Turns the collected enemy prefabs into the enemy manager's setup: one spawn rule and one line
 * data object per prefab, in enemyPrefabs order, then an EnemyManager made through Make with its
 * direction helpers and two hidden siege agents. It reads prefabs from BuildCombat and BuildSieges
 * and hands the manager to the game made in BuildWorld.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;

/// <summary>
/// The enemy manager with its enemy types, their spawn rules and line settings, and the two hidden
/// siege agents it sends out to find a wall.
/// </summary>
public partial class Scene
{
    public EnemyManager enemyManager;
    public List<GameObject> enemyPrefabs = new List<GameObject>();
    public List<EnemySpawnRules> enemyRules = new List<EnemySpawnRules>();

    public void BuildWaves()
    {
        enemyPrefabs.Add(orcPrefab);
        enemyPrefabs.Add(AgentPrefab<Agent>("Orc brute", PrototypeType.ORC, "m_agentType", AgentType.KNIGHT, "m_faction", Factions.ORCS,
            "m_maxHealth", 120f, "m_moveSpeed", 2f, "m_damageDataSO", Damage(25f)));

        List<EnemyLineData> lines = new List<EnemyLineData>();
        foreach (GameObject prefab in enemyPrefabs)
        {
            // Siege engines are read through the same Agent lookup as the orcs.
            AgentType type = prefab.GetComponent<Agent>().agentType;
            bool siege = prefab.GetComponent<SiegeBase>() != null;
            // Siege engines cost 8, the KNIGHT brute 10 and others 4; only the SPEARMAN orc is
            // allowed from danger 0, every other type needs 30. So the orc costs 4 from the start
            // and a ladder costs 8 from 30.
            enemyRules.Add(new EnemySpawnRules { type = type, dangerCost = siege ? 8f : type == AgentType.KNIGHT ? 10f : 4f, minWaveDanger = type == AgentType.SPEARMAN ? 0f : 30f });
            EnemyLineData line = ScriptableObject.CreateInstance<EnemyLineData>();
            line.enemyType = type;
            // Siege engines march one to a line, foot soldiers four.
            line.agentsInLine = siege ? 1 : 4;
            lines.Add(line);
        }

        GameObject managerObject = Make("EnemyManager", Vector3.zero);
        GameObject direction = Make("EnemyDirection", Vector3.zero, managerObject.transform);
        GameObject helper = Make("EnemyDirectionHelper", Vector3.zero, managerObject.transform);
        // Wave danger starts at 120, with at most 20 enemies.
        enemyManager = Add<EnemyManager>(managerObject, "m_enemyAgents", enemyPrefabs, "m_baseWaveDanger", 120f, "m_waveDanger", 120f, "m_maxEnemies", 20, "m_enemyRules", enemyRules, "m_linesData", lines,
            "m_enemyDirrection", direction, "m_helperTransform", helper.transform,
            "m_hidenSiegeTowerAgent", HiddenSiegeAgent("Hidden tower agent", NearBuildingPositionType.SIEGE_TOWER),
            "m_hidenSiegeLadderAgent", HiddenSiegeAgent("Hidden ladder agent", NearBuildingPositionType.LADDER));
        Set(game, "m_enemyManager", enemyManager);
    }

    EnemyManagerAgent HiddenSiegeAgent(string name, NearBuildingPositionType type)
    {
        // Made with new GameObject and deactivated outside the inactive queue, so Activate never
        // enables these agents; mask 4 matches the siege engines' graph.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        go.AddComponent<NavAI>();
        Add<Seeker>(go, "graphMask", 4);
        go.AddComponent<RVOController>();
        return Add<EnemyManagerAgent>(go, "m_useGPUI", false, "m_faction", Factions.ORCS, "m_nearBuildingPositionType", type);
    }
}
