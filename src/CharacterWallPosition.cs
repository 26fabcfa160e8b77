using UnityEngine;
using Pathfinding;
using System.Collections.Generic;

/// <summary>
/// A place on top of a wall or tower where a unit stands; connected places form the walkways.
/// </summary>
public class CharacterWallPosition : MonoBehaviour
{
    [SerializeField]
    BaseBuilding m_building;
    [SerializeField]
    bool m_isOnTopOfTower;
    [SerializeField]
    bool m_occupiedByTrebuchet;
    [SerializeField]
    List<CharacterWallPosition> m_connections = new List<CharacterWallPosition>();

    GraphNode m_unitsGraphNode;
    List<CharacterWallPosition> m_graphLinks = new List<CharacterWallPosition>();

    public BaseBuilding building { get { return m_building; } }
    public bool isOnTopOfTower { get { return m_isOnTopOfTower; } }
    public bool occupiedByTrebuchet { get { return m_occupiedByTrebuchet; } }
    public Vector3 position { get { return transform.position; } }
    public bool removeConnectionsOnDisable { get; set; } = true;
    public int wallZoneID { get; set; }
    public List<CharacterWallPosition> connections { get { return m_connections; } }
    public Vector3 unitsGraphNodePosition { get { return (Vector3)unitsGraphNode.position; } }

    public GraphNode unitsGraphNode
    {
        get
        {
            if (m_unitsGraphNode == null)
                UpdateNode();
            return m_unitsGraphNode;
        }
    }

    void OnEnable()
    {
        OnWallPositionsManager.instance.AddPosition(this);
    }

    void OnDisable()
    {
        OnWallPositionsManager.instance.RemovePosition(this);
        if (removeConnectionsOnDisable)
            ClearConnections();
    }

    public void UpdateNode()
    {
        NNConstraint constraint = NNConstraint.None;
        constraint.graphMask = 1;
        m_unitsGraphNode = AstarPath.active.GetNearest(position, constraint).node;
    }

    /// <summary>
    /// Joins the two places, and their nodes in the units graph, one way; the caller links back.
    /// </summary>
    public void AddConnection(CharacterWallPosition other)
    {
        if (m_connections.Contains(other))
            return;

        m_connections.Add(other);
        m_graphLinks.Add(other);
        Debug.Log(name + " joins " + other.name);
        AstarPath.active.graphs[0].AddConnection(unitsGraphNode, other.unitsGraphNode);
    }

    public void ClearConnections()
    {
        foreach (CharacterWallPosition other in m_graphLinks)
        {
            AstarPath.active.graphs[0].RemoveConnection(unitsGraphNode, other.unitsGraphNode);
            other.m_connections.Remove(this);
            m_connections.Remove(other);
        }
        m_graphLinks.Clear();
    }
}
