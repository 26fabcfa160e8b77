/*
 * Gathers the enabled walkable-layer colliders under its parent and queues the rescan as a
 * pathfinding work item. The item remembers the box, fires OnGraphUpdated, and destroys the object
 * when destroyOnUpdate is set. ResetNodesUnderBuilding repeats the last box with no surfaces, so
 * only building footprints decide walkability there.
 */
using UnityEngine;
using Pathfinding;
using System.Collections.Generic;

/// <summary>
/// Rescans a box of the units and terrain graphs: a node is walkable where no building stands, or
/// where an active walkable surface of the siege it belongs to covers it.
/// </summary>
public class GraphUpdater : MonoBehaviour
{
    public event System.Action OnGraphUpdated;

    Vector3 m_lastPosition;
    Vector3 m_lastSize;
    bool m_updated;
    bool m_destroyOnUpdate;

    public bool destroyOnUpdate { get { return m_destroyOnUpdate; } set { m_destroyOnUpdate = value; } }

    public void UpdateGraph(Vector3 position, Vector3 size)
    {
        List<Collider> surfaces = new List<Collider>();
        // Without a parent, no surface can make nodes walkable.
        if (transform.parent != null)
            surfaces.AddRange(transform.parent.GetComponentsInChildren<Collider>());
        // Surfaces are chosen when this is called, not when the work item runs.
        surfaces.RemoveAll(x => !x.enabled || x.gameObject.layer != Consts.LAYER_WALKABLE_INT);

        // The rescan runs when the pathfinder processes its work items, so the remembered box and
        // the event come after this call returns.
        AstarPath.active.AddWorkItem(() =>
        {
            Rescan(position, size, surfaces);
            m_lastPosition = position;
            m_lastSize = size;
            m_updated = true;
            OnGraphUpdated?.Invoke();
            if (destroyOnUpdate)
                Destroy(gameObject);
        });
    }

    public void ResetNodesUnderBuilding()
    {
        // Does nothing until a first update has finished.
        if (m_updated)
            Rescan(m_lastPosition, m_lastSize, new List<Collider>());
    }

    void Rescan(Vector3 center, Vector3 size, List<Collider> surfaces)
    {
        foreach (int graphIndex in new int[] { 0, 2 })
        {
            GridGraph graph = AstarPath.active.graphs[graphIndex];
            for (float x = -size.x / 2f; x <= size.x / 2f; x += graph.nodeSize)
            {
                for (float z = -size.z / 2f; z <= size.z / 2f; z += graph.nodeSize)
                {
                    // Every sample uses the terrain height at the box centre plus 0.1, so all
                    // points in the box share one height.
                    Vector3 point = new Vector3(center.x + x, TerrainEditor.instance.terrain.SampleHeight(center) + 0.1f, center.z + z);
                    GraphNode node = graph.GetNode(point);
                    if (node != null)
                        node.Walkable = surfaces.Exists(c => c.ClosestPoint(point) == point) || !Map.instance.GetBuildingsInRadius(point, 1f, null).Exists(b => b.IsPointInFootprint(point));
                }
            }
        }
    }
}
