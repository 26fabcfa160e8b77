/*
 * Describes a block of agents of one type laid out in lines of up to agentsInLine. It computes
 * line count, line widths and overall footprint from the agent radius that EnemyManager gives for
 * the type, plus the spacing in the battalion's data. EnemyManager.instance must be initialised
 * before a squad is constructed.
 */
using UnityEngine;

public class EnemySquad
{
    private AgentType m_agentType = AgentType.ARCHER;
    private Vector3 m_position = Vector3.zero;
    private int m_agentsInLine;
    private int m_agentsCount;
    private Vector2 m_agentSize;
    private EnemyBattalion m_army;
    private EnemySquad m_linkedSiege;
    private bool m_haveFormation;

    public EnemySquad(AgentType type, int agentsCount, int agentsInLine, EnemyBattalion army)
    {
        m_agentType = type;
        m_agentsCount = agentsCount;
        m_agentsInLine = agentsInLine;
        m_agentSize = Vector2.one * EnemyManager.instance.GetAgentRadius(type);
        m_army = army;
    }

    public void SetLinkedSiege(EnemySquad squad)
    {
        m_linkedSiege = squad;
    }

    public int LineCount()
    {
        // E.g. 7 agents with 3 per line give ceil(2.33) = 3 lines.
        return agentsCount <= agentsInLine ? 1 : Mathf.CeilToInt(agentsCount / (float)agentsInLine);
    }

    public float GetLineWidth(int lineIndex)
    {
        if (lineIndex == LineCount() - 1)
        {
            // Only the last line can be partial: 7 agents at 3 per line leave 1, so its width is a
            // single agent size with no gaps. When the remainder is 0, the full width is used.
            int count = agentsCount - (GetCountFullLine() * agentsInLine);
            if (count > 0)
                return ((count - 1) * m_army.data.distBetweenAgents) + (count * m_agentSize.x);
        }
        return Size().x;
    }

    public int GetCountFullLine()
    {
        return Mathf.FloorToInt(agentsCount / (float)agentsInLine);
    }

    public Vector2 Size()
    {
        int count = m_agentsInLine;
        // A squad smaller than one line is measured by its actual agent count.
        if (agentsCount < agentsInLine)
            count = agentsCount;
        return new Vector2((count - 1) * m_army.data.distBetweenAgents + count * m_agentSize.x, (LineCount() - 1) * m_army.data.distBetweenAgents + LineCount() * m_agentSize.y);
    }

    public AgentType agentType => m_agentType;

    public int agentsInLine => m_agentsInLine;

    public int agentsCount => m_agentsCount;

    public Vector2 agentSize => m_agentSize;

    public Vector3 position
    {
        get => m_position;
        set => m_position = value;
    }

    public EnemySquad linkedSiege => m_linkedSiege;

    public bool haveFormation
    {
        get => m_haveFormation;
        set => m_haveFormation = value;
    }
}
