/*
 * Slot on a siege held by at most one agent, snapped each frame to the terrain height.
 * HaveAgent(null) is true exactly when the slot is free.
 */
using UnityEngine;

public class SiegeAgentPlace : MonoBehaviour
{
    Agent m_agent;

    public void SetAgent(Agent agent) { m_agent = agent; }

    public void ResetAgent() { m_agent = null; }

    public bool HaveAgent(Agent agent) { return m_agent == agent; }

    public void Update()
    {
        Vector3 position = transform.position;
        float height = TerrainEditor.instance.terrain.SampleHeight(position);
        position.y = height;
        transform.position = position;
    }

    public Vector3 position { get { return transform.position; } }

    public bool isFree { get { return m_agent == null; } }
}
