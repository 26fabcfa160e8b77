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
    bool m_removeConnectionsOnDisable = true;
    int m_wallZoneID;

    public BaseBuilding building { get { return m_building; } }
    public bool isOnTopOfTower { get { return m_isOnTopOfTower; } }
    public bool occupiedByTrebuchet { get { return m_occupiedByTrebuchet; } }
    public Vector3 position { get { return transform.position; } }
    public bool removeConnectionsOnDisable { get { return m_removeConnectionsOnDisable; } set { m_removeConnectionsOnDisable = value; } }
    public int wallZoneID { get { return m_wallZoneID; } set { m_wallZoneID = value; } }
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
        foreach (CharacterWallPosition other in m_connections)
            Link(other);
    }

    void OnDisable()
    {
        OnWallPositionsManager.instance.RemovePosition(this);
        if (removeConnectionsOnDisable)
            ClearConnections();
    }

    /// <summary>
    /// The walkable node at the place, at its height; a place above the ground (a wall's top) gets
    /// its own node, as the graph's scan of a walkable top would give it.
    /// </summary>
    public void UpdateNode()
    {
        NNConstraint constraint = NNConstraint.Default;
        constraint.graphMask = 1;
        NNInfo nearest = AstarPath.active.GetNearest(position, constraint);
        m_unitsGraphNode = Vector3.Distance(nearest.position, position) < 0.5f ? nearest.node : AstarPath.active.graphs[0].AddNode(position);
    }

    /// <summary>
    /// Joins the two places, and their nodes in the units graph, one way; the caller links back.
    /// </summary>
    public void AddConnection(CharacterWallPosition other)
    {
        if (m_connections.Contains(other))
            return;

        m_connections.Add(other);
        Debug.Log(name + " joins " + other.name);
        Link(other);
    }

    void Link(CharacterWallPosition other)
    {
        m_graphLinks.Add(other);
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
