/*
 * Represents a building that occupies a rotated rectangular footprint of m_size, both on the map
 * and on the pathfinding grids. On first enable it records its cell, registers with Map, blocks
 * its footprint in grid graphs 0 and 2, and flags the agents standing on it to move away. On death
 * it unregisters, reopens the footprint, and has nearby living buildings block theirs again.
 * Footprint queries work in the building's local frame. Workers in place are kept in a
 * duplicate-free list.
 */
using UnityEngine;
using Pathfinding;
using System.Collections.Generic;

public class BaseBuilding : AliveObject
{
    [SerializeField]
    BuildingType m_type;
    [SerializeField]
    protected Vector3 m_size = new Vector3(4f, 3f, 4f);
    [SerializeField]
    List<NearBuildingPosition> m_nearBuildingPositions = new List<NearBuildingPosition>();
    [SerializeField]
    List<CharacterWallPosition> m_onWallPositions = new List<CharacterWallPosition>();

    NearBuildingPositionsManager m_nearBuildingPositionsManager;
    MapCell m_cell;
    List<WorkerAgent> m_workers = new List<WorkerAgent>();
    SiegeBase m_siegeMoveToSegment;

    public BuildingType type { get { return m_type; } }
    public MapCell cell { get { return m_cell; } }
    public NearBuildingPositionsManager nearBuildingPositionsManager { get { return m_nearBuildingPositionsManager; } }
    public List<CharacterWallPosition> onWallPositionsList { get { return m_onWallPositions; } }
    public SiegeBase siegeMoveToSegment { get { return m_siegeMoveToSegment; } set { m_siegeMoveToSegment = value; } }
    /// <summary>
    /// Half the longer horizontal side; the default 4 by 4 footprint gives 2.
    /// </summary>
    public override float radius { get { return Mathf.Max(m_size.x, m_size.z) / 2f; } }

    public override void OnEnable()
    {
        base.OnEnable();
        // The manager doubles as a first-enable flag, so enabling the object again never registers
        // it with Map twice or blocks the grid again.
        if (m_nearBuildingPositionsManager != null)
            return;

        m_nearBuildingPositionsManager = new NearBuildingPositionsManager(m_nearBuildingPositions);
        // The cell is taken once here; moving the building later does not change it.
        m_cell = Map.instance.GetCell(position);
        Map.instance.AddBuilding(this);
        SetFootprintWalkable(false);
        foreach (Agent agent in Game.instance.agents)
        {
            // Only agents lower than one unit above the building's base and inside the footprint
            // are told to move.
            if (agent.position.y < position.y + 1f && IsPointInFootprint(agent.position))
                agent.AddCondition(Conditions.NEED_MOVE_FROME_PLACED_BUILDING);
        }
    }

    protected override void Die()
    {
        base.Die();
        Debug.Log(name + " is destroyed");
        Map.instance.RemoveBuilding(this);
        SetFootprintWalkable(true);
        // Reopening can free nodes that neighbouring footprints also cover, so living buildings
        // within twice this radius block their own again; this building is already out of Map's
        // list.
        foreach (BaseBuilding building in Map.instance.GetBuildingsInRadius(position, radius * 2f, null))
            building.SetFootprintWalkable(false);
    }

    /// <summary>
    /// The footprint blocks the units graph and the terrain graph while the building stands.
    /// </summary>
    void SetFootprintWalkable(bool walkable)
    {
        // Grid graphs 0 and 2 are changed, sampling every half node size across the rotated
        // rectangle.
        foreach (int graphIndex in new int[] { 0, 2 })
        {
            GridGraph graph = AstarPath.active.graphs[graphIndex];
            float step = graph.nodeSize / 2f;
            for (float x = -m_size.x / 2f; x <= m_size.x / 2f; x += step)
            {
                for (float z = -m_size.z / 2f; z <= m_size.z / 2f; z += step)
                    graph.SetWalkable(position + transform.rotation * new Vector3(x, 0f, z), walkable);
            }
        }
    }

    public bool IsPointInFootprint(Vector3 point)
    {
        // Inside means clamping to the footprint barely moves the point on the ground plane (under
        // 0.01), so edge points count and height is ignored.
        Vector3 delta = GetClosestPoint(point) - point;
        delta.y = 0f;
        return delta.magnitude < 0.01f;
    }

    /// <summary>
    /// The point of the footprint closest to the given point, on the ground.
    /// </summary>
    public Vector3 GetClosestPoint(Vector3 point)
    {
        // Local space makes rotation irrelevant: for a 4 by 4 footprint, the local point (5, 2, 1)
        // clamps to (2, 0, 1) before it is rotated back.
        Vector3 local = Quaternion.Inverse(transform.rotation) * (point - position);
        local.x = Mathf.Clamp(local.x, -m_size.x / 2f, m_size.x / 2f);
        local.y = 0f;
        local.z = Mathf.Clamp(local.z, -m_size.z / 2f, m_size.z / 2f);
        return position + transform.rotation * local;
    }

    public void SetWorkerInPlace(WorkerAgent worker, bool inPlace)
    {
        // Adding skips a worker already listed; removing one that is absent does nothing.
        if (inPlace && !m_workers.Contains(worker))
            m_workers.Add(worker);
        else if (!inPlace)
            m_workers.Remove(worker);
    }

    public List<WorkerAgent> workers { get { return m_workers; } }
}
