using UnityEngine;
using Pathfinding;

/// <summary>
/// Joins the foot of a ladder to the wall top in the units graph while too few agents queue at its
/// foot.
/// </summary>
public class NodeLinkSiegeLadder : MonoBehaviour
{
    [SerializeField]
    Transform m_end;
    [SerializeField]
    float m_queueRadius = 2f;
    [SerializeField]
    int m_maxQueueSize = 4;

    GraphNode m_startNode;
    GraphNode m_endNode;
    bool m_linked;

    void OnEnable()
    {
        m_startNode = AstarPath.active.GetNearest(transform.position).node;
        m_endNode = AstarPath.active.GetNearest(m_end.position).node;
        SetLinked(true);
    }

    void OnDisable()
    {
        SetLinked(false);
    }

    public void CheckQueueSize()
    {
        if (!gameObject.activeInHierarchy)
            return;

        int queueSize = Game.instance.agents.FindAll(x => Vector3.Distance(x.position, transform.position) < m_queueRadius).Count;
        SetLinked(queueSize <= m_maxQueueSize);
    }

    void SetLinked(bool linked)
    {
        if (linked == m_linked)
            return;

        m_linked = linked;
        if (linked)
            AstarPath.active.graphs[0].AddConnection(m_startNode, m_endNode);
        else
            AstarPath.active.graphs[0].RemoveConnection(m_startNode, m_endNode);
    }
}
