/*
 * Builds an enemy army either from fixed line data or by spending a danger budget on random enemy
 * types. Its squads are then laid out one behind another along the line toward the map's main
 * target. A Create call must come before Update; each Update then spawns one line of the current
 * squad until AllLineCreated holds. Siege squads sit at the front of the list, and each takes the
 * first free foot squad as escort, whose agents are linked to the spawned siege engine.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One army of a wave: it spends its danger on the enemy types the wave allows, forms squads in
/// lines facing the main target, and spawns one line a frame.
/// </summary>
public class EnemyArmy
{
    /// <summary>
    /// Danger budget spent by the random Create.
    /// </summary>
    protected float m_danger;
    protected Vector3 m_position;

    List<EnemySquad> m_squads = new List<EnemySquad>();
    /// <summary>
    /// Spawned engine of each siege squad, looked up when its escort's lines spawn.
    /// </summary>
    Dictionary<EnemySquad, Agent> m_sieges = new Dictionary<EnemySquad, Agent>();
    /// <summary>
    /// Ground-plane facing toward the main target; stays forward when there is none.
    /// </summary>
    Vector3 m_direction = Vector3.forward;
    /// <summary>
    /// Spawn cursor: the squad being spawned and its next line.
    /// </summary>
    int m_squadIndex;
    int m_lineIndex;
    int m_spawnedCount;

    public EnemyArmy(float danger)
    {
        m_danger = danger;
        m_position = EnemyManager.instance.transform.position;
    }

    public void Create(EnemyArmyData data)
    {
        foreach (EnemyLineData line in data.lines)
            AddSquad(line.enemyType, line.agentsCount);
        PlaceSquads(0f, 0f);
    }

    /// <summary>
    /// Buys random enemies whose cost still fits the danger left, up to the enemies limit; one siege
    /// engine of a kind at most.
    /// </summary>
    public void Create(float offsetX, float offsetZ)
    {
        List<EnemySpawnRules> rules = EnemyManager.instance.GetPossibleEnemyRules(m_position);
        // Rules come from the enemy manager for this position, minus types that have no agent
        // prefab.
        rules.RemoveAll(x => !EnemyManager.instance.HaveAgentInPrefab(x.type));
        Dictionary<AgentType, int> counts = new Dictionary<AgentType, int>();
        float danger = m_danger;
        // Each pass buys one enemy. The loop stops after maxEnemies purchases or when nothing is
        // affordable: with danger 5 and costs 2 and 4, buying a 4 leaves 1, which removes both
        // rules.
        for (int total = 0; total < EnemyManager.instance.maxEnemies; total++)
        {
            rules.RemoveAll(x => x.dangerCost > danger);
            if (rules.Count == 0)
                break;

            EnemySpawnRules rule = rules[Random.Range(0, rules.Count)];
            counts.TryGetValue(rule.type, out int count);
            counts[rule.type] = count + 1;
            danger -= rule.dangerCost;
            // A siege rule leaves the pool after one purchase, so each siege type appears at most
            // once.
            if (IsSiege(rule.type))
                rules.Remove(rule);
        }

        foreach (KeyValuePair<AgentType, int> typeCount in counts)
            AddSquad(typeCount.Key, typeCount.Value);
        PlaceSquads(offsetX, offsetZ);
    }

    void AddSquad(AgentType type, int count)
    {
        EnemyBattalion battalion = new EnemyBattalion(EnemyManager.instance.GetLineData(type));
        EnemySquad squad = new EnemySquad(type, count, battalion.data.agentsInLine, battalion);
        // Sieges go to the front, so they are placed and spawned before any escort.
        if (IsSiege(type))
            m_squads.Insert(0, squad);
        else
            m_squads.Add(squad);
    }

    static bool IsSiege(AgentType type)
    {
        return type == AgentType.LADDER || type == AgentType.SIEGE_TOWER || type == AgentType.RAM;
    }

    /// <summary>
    /// Squads stand one behind the other, facing the main target; each siege takes the first
    /// free foot squad after it as its escort.
    /// </summary>
    void PlaceSquads(float offsetX, float offsetZ)
    {
        BaseBuilding target = Map.instance.GetMainTarget();
        Vector3 position = m_position + new Vector3(offsetX, 0f, offsetZ);
        if (target != null)
            m_direction = new Vector3(target.position.x - position.x, 0f, target.position.z - position.z).normalized;

        Debug.Log("Enemy army of danger " + m_danger.ToString("0.0") + " at " + position + ": " + m_squads.Count + " squads");
        foreach (EnemySquad squad in m_squads)
        {
            squad.position = position;
            // The next squad starts behind this one by its depth plus a gap of 2.
            position -= m_direction * (squad.Size().y + 2f);
            if (IsSiege(squad.agentType))
            {
                // Takes the first foot squad in list order that has no formation yet; setting
                // haveFormation marks it as taken.
                EnemySquad escort = m_squads.Find(x => !IsSiege(x.agentType) && !x.haveFormation);
                if (escort != null)
                {
                    escort.SetLinkedSiege(squad);
                    escort.haveFormation = true;
                }
            }
        }
    }

    public void Update()
    {
        if (AllLineCreated())
            return;

        // One line is spawned per call; after a squad's last line, the cursor moves to the next
        // squad.
        EnemySquad squad = m_squads[m_squadIndex];
        SpawnLine(squad, m_lineIndex);
        m_lineIndex++;
        if (m_lineIndex >= squad.LineCount())
        {
            Debug.Log("Squad of " + squad.agentsCount + " " + squad.agentType + " spawned at " + squad.position);
            m_lineIndex = 0;
            m_squadIndex++;
        }
    }

    void SpawnLine(EnemySquad squad, int lineIndex)
    {
        // The facing turned a quarter turn clockwise on the ground.
        Vector3 right = new Vector3(m_direction.z, 0f, -m_direction.x);
        // Spreads the agents across the squad's width: width 10, agent width 1 and 4 per line give
        // 1 + 6 / 3 = 3. The Max stops a one-agent line from dividing by zero.
        float step = squad.agentSize.x + (squad.Size().x - squad.agentSize.x * squad.agentsInLine) / Mathf.Max(squad.agentsInLine - 1, 1);
        // The last line holds only the remainder: 10 agents in lines of 4 spawn as 4, 4, 2.
        int count = Mathf.Min(squad.agentsInLine, squad.agentsCount - lineIndex * squad.agentsInLine);
        // Each line steps back by the agent depth plus 1.
        Vector3 lineCenter = squad.position - m_direction * (lineIndex * (squad.agentSize.y + 1f));
        for (int i = 0; i < count; i++)
        {
            // Agents are centred on the line: a count of 3 gives offsets of -1, 0 and 1 steps.
            Vector3 position = lineCenter + right * ((i - (count - 1) / 2f) * step);
            position.y = TerrainEditor.instance.terrain.SampleHeight(position);
            Agent agent = EnemyManager.instance.CreateAgent(squad.agentType, position);
            agent.name = squad.agentType + " " + ++m_spawnedCount;
            agent.transform.forward = m_direction;
            // Siege squads spawn first, so their engine is recorded before any escort line looks
            // it up.
            if (IsSiege(squad.agentType))
                m_sieges[squad] = agent;
            else if (squad.linkedSiege != null && m_sieges.ContainsKey(squad.linkedSiege))
                agent.SetInstantSiege((SiegeBase)m_sieges[squad.linkedSiege]);
        }
    }

    public bool AllLineCreated()
    {
        return m_squadIndex >= m_squads.Count;
    }

    public void Destroy()
    {
        // With the list empty and the index at 0, AllLineCreated is true and Update stops
        // spawning.
        m_squads.Clear();
        m_squadIndex = 0;
    }

    public void DrawGizmos()
    {
        foreach (EnemySquad squad in m_squads)
            Gizmos.DrawWireSphere(squad.position, squad.Size().magnitude / 2f);
    }
}
