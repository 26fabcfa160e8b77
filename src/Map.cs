/*
 * Scene singleton holding the map's cells, the building registry, the start cell, the main target
 * that enemy armies face, and the captured area. Buildings add themselves when first enabled and
 * remove themselves on death. Cells are found by containment, and buildings by distance to the
 * edge of their radius.
 */
using UnityEngine;
using System.Collections.Generic;

public class Map : MonoBehaviour
{
    private static Map m_instance;

    [SerializeField]
    List<MapCell> m_cells = new List<MapCell>();
    [SerializeField]
    MapCell m_startCell;
    [SerializeField]
    BaseBuilding m_mainTarget;
    [SerializeField]
    CapturedArea m_capturedArea = new CapturedArea();

    List<BaseBuilding> m_buildings = new List<BaseBuilding>();

    public static Map instance => m_instance;
    public MapCell startCell { get { return m_startCell; } }
    public CapturedArea capturedArea { get { return m_capturedArea; } }

    void OnEnable()
    {
        m_instance = this;
    }

    public void AddBuilding(BaseBuilding building)
    {
        m_buildings.Add(building);
    }

    public void RemoveBuilding(BaseBuilding building)
    {
        m_buildings.Remove(building);
    }

    public BaseBuilding GetMainTarget()
    {
        return m_mainTarget;
    }

    /// <summary>
    /// Living buildings within the radius, closest first; a filter that holds types keeps only those.
    /// </summary>
    public List<BaseBuilding> GetBuildingsInRadius(Vector3 position, float radius, Dictionary<BuildingType, bool> filter)
    {
        // A building counts when its circle reaches the search radius: at distance 7 with building
        // radius 2 it passes a search radius of 5. A non-empty filter keeps only types mapped to
        // true.
        List<BaseBuilding> result = m_buildings.FindAll(x => !x.dead &&
            (filter == null || filter.Count == 0 || (filter.TryGetValue(x.type, out bool use) && use)) &&
            Vector3.Distance(x.position, position) - x.radius <= radius);
        // Sorted by centre distance, not by edge distance.
        result.Sort((a, b) => Vector3.Distance(a.position, position).CompareTo(Vector3.Distance(b.position, position)));
        return result;
    }

    public MapCell GetCell(Vector3 position)
    {
        // The first containing cell in list order, or null.
        return m_cells.Find(x => x.Contains(position));
    }

    /// <summary>
    /// Looks in the cell and its neighbours first; the whole map is searched only when asked.
    /// </summary>
    public MapCell GetCellFirstCheckNeighboursAndSelf(MapCell cell, Vector3 position, bool searchAll)
    {
        if (cell != null)
        {
            if (cell.Contains(position))
                return cell;

            // Neighbours are stored as WallCreator and cast to MapCell.
            foreach (WallCreator neighbor in cell.neighbors)
            {
                MapCell neighborCell = (MapCell)neighbor;
                if (neighborCell.Contains(position))
                    return neighborCell;
            }
        }

        // Without searchAll, a miss returns null even when another cell holds the position.
        return searchAll ? GetCell(position) : null;
    }

    public List<MapCell> GetBlockedCells()
    {
        return m_cells.FindAll(x => x.blocked);
    }

    public void ShowAttackTorches()
    {
        Debug.Log("Attack torches lit at cell " + EnemyManager.instance.startCell.name);
    }
}
