/*
 * Provides an anchor that slides toward its target at m_speed each frame, while agents read their
 * slots from it. Capacity is the smaller of the maximum count and columns times rows. Each slot is
 * found from an agent's list index and the current aim direction. Setting m_needDestroy makes the
 * next Update release every agent through the agent's own ResetFormation and then destroy the
 * object.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places in rows behind a moving point; agents take the place of their index.
/// </summary>
public class Formation : MonoBehaviour
{
    /// <summary>
    /// Set from outside to dismantle the formation on its next Update.
    /// </summary>
    public bool m_needDestroy;

    [SerializeField]
    float m_spacing = 1.2f;

    List<Agent> m_agents = new List<Agent>();
    int m_columns = 4;
    int m_rows = 3;
    int m_maxAgentsCount = 12;
    float m_speed = 2f;
    Vector3 m_target;
    Vector3 m_aimDirection = Vector3.forward;
    Transform m_aimTransform;
    bool m_canBeFollowedByAgents;
    bool m_useSmallTeleportation;

    public int agentsCount { get { return m_agents.Count; } }
    /// <summary>
    /// A maximum of 12 with a 3 by 3 size allows 9 agents.
    /// </summary>
    public bool canAddAgent { get { return m_agents.Count < Mathf.Min(m_maxAgentsCount, m_columns * m_rows); } }
    /// <summary>
    /// Within 0.1 of the target counts as stopped.
    /// </summary>
    public bool stopped { get { return Vector3.Distance(transform.position, m_target) < 0.1f; } }
    public Vector3 aimDirection { set { m_aimDirection = value; } }
    public bool canBeFollowedByAgents { set { m_canBeFollowedByAgents = value; } }
    public bool useSmallTeleportation { set { m_useSmallTeleportation = value; } }

    void Update()
    {
        if (m_needDestroy)
        {
            // Each ResetFormation call must take the agent out of m_agents for this loop to end.
            while (m_agents.Count > 0)
                m_agents[0].ResetFormation();
            Destroy(gameObject);
            return;
        }

        // A followed transform overrides any aim set directly.
        if (m_aimTransform != null)
            m_aimDirection = m_aimTransform.forward;
        transform.position = Vector3.MoveTowards(transform.position, m_target, m_speed * Time.deltaTime);
    }

    public void InitAgents(List<Agent> agents)
    {
        foreach (Agent agent in agents)
        {
            // Agents beyond capacity are skipped and get no link to this formation.
            if (canAddAgent)
            {
                agent.SetFormation(this);
                AddAgent(agent);
            }
        }
    }

    public void AddAgent(Agent agent)
    {
        if (!m_agents.Contains(agent))
            m_agents.Add(agent);
    }

    public void RemoveAgent(Agent agent)
    {
        m_agents.Remove(agent);
    }

    public bool HaveAgent(Agent agent)
    {
        return m_agents.Contains(agent);
    }

    public int GetAgentPosId(Agent agent)
    {
        // Removing an earlier agent lowers this index, so the agents behind move up a slot.
        return m_agents.IndexOf(agent);
    }

    /// <summary>
    /// Columns spread across the aim, rows follow behind the formation's point.
    /// </summary>
    public Vector3 GetPosition(int posId)
    {
        Vector3 aim = new Vector3(m_aimDirection.x, 0f, m_aimDirection.z).normalized;
        Vector3 right = new Vector3(aim.z, 0f, -aim.x);
        // With 4 columns, posId 6 gives column 2 and row 1: (2 - 1.5) spacing to the right and one
        // spacing back.
        int column = posId % m_columns;
        int row = posId / m_columns;
        Vector3 result = transform.position + right * ((column - (m_columns - 1) / 2f) * m_spacing) - aim * (row * m_spacing);
        result.y = TerrainEditor.instance.terrain.SampleHeight(result);
        return result;
    }

    public void SetAimTransform(Transform aim)
    {
        m_aimTransform = aim;
    }

    public void SetMaxAgentsCount(int count)
    {
        m_maxAgentsCount = count;
    }

    public void SetSize(int columns, int rows)
    {
        // Agents already above the new capacity are not removed.
        m_columns = columns;
        m_rows = rows;
    }

    public void SetSpeed(float speed)
    {
        m_speed = speed;
    }

    public void SetTarget(Vector3 target, bool teleport)
    {
        m_target = target;
        // Teleporting puts the anchor on the target, so it counts as stopped at once.
        if (teleport)
            transform.position = target;
    }
}
