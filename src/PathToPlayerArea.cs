/*
 * Each cell keeps its step distance to the captured area, redone after the area grows, and serves
 * path requests through an event. A static list of enabled instances lets callers wait until none
 * has work pending, then pick spawner cells by distance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each cell's distance in cells to the player's captured area, and paths between cells. Searches
/// are answered one frame after they are asked, as the game's searches run in the background.
/// </summary>
public class PathToPlayerArea : MonoBehaviour
{
    public delegate void OnPathToChellFound(List<MapCell> path);
    public event OnPathToChellFound onPathToChellFound;

    static List<PathToPlayerArea> s_all = new List<PathToPlayerArea>();

    [SerializeField]
    bool m_canBeEnemySpawner = true;

    MapCell m_cell;
    /// <summary>
    /// -1 means no captured cell is reachable, or no search has run yet.
    /// </summary>
    int m_pathLength = -1;
    MapCell m_pathTarget;
    /// <summary>
    /// Starts true so that the first Update measures the distance without waiting for the area to
    /// grow.
    /// </summary>
    bool m_needUpdateLength = true;

    public MapCell cell { get { return m_cell; } }
    public bool canBeEnemySpawner { get { return m_canBeEnemySpawner; } }
    public int pathLength { get { return m_pathLength; } }

    void OnEnable()
    {
        m_cell = GetComponent<MapCell>();
        s_all.Add(this);
    }

    void OnDisable()
    {
        s_all.Remove(this);
    }

    void Start()
    {
        Map.instance.capturedArea.onCaptureAreaIncreased += OnCaptureAreaIncreased;
    }

    void OnCaptureAreaIncreased(MapCell cell)
    {
        m_needUpdateLength = true;
    }

    void Update()
    {
        if (m_needUpdateLength)
        {
            m_needUpdateLength = false;
            List<MapCell> path = FindPath(x => Map.instance.capturedArea.HaveCell(x));
            // Counts steps, not cells: cells A, B, C give 2, and a cell already in the area gives
            // 0.
            m_pathLength = path != null ? path.Count - 1 : -1;
        }

        if (m_pathTarget != null)
        {
            // Cleared before the search, so a request made from inside the event handler waits for
            // the next frame.
            MapCell target = m_pathTarget;
            m_pathTarget = null;
            List<MapCell> path = FindPath(x => x == target);
            if (path != null)
                onPathToChellFound?.Invoke(path);
        }
    }

    public void CalculatePathToCell(MapCell cell)
    {
        // Only the last request before the next Update is searched, and an unreachable target
        // raises no event.
        m_pathTarget = cell;
    }

    /// <summary>
    /// Breadth-first over neighbouring cells, from this cell to the first cell that fits.
    /// </summary>
    List<MapCell> FindPath(System.Predicate<MapCell> isTarget)
    {
        Dictionary<MapCell, MapCell> cameFrom = new Dictionary<MapCell, MapCell>();
        Queue<MapCell> open = new Queue<MapCell>();
        cameFrom[m_cell] = null;
        open.Enqueue(m_cell);
        while (open.Count > 0)
        {
            MapCell current = open.Dequeue();
            if (isTarget(current))
            {
                List<MapCell> path = new List<MapCell>();
                for (MapCell step = current; step != null; step = cameFrom[step])
                    path.Insert(0, step);
                return path;
            }

            foreach (WallCreator neighbor in current.neighbors)
            {
                MapCell next = (MapCell)neighbor;
                // The cast requires every neighbour to be a MapCell. Blocked cells are never
                // entered, though the start cell is used whether blocked or not.
                if (!cameFrom.ContainsKey(next) && !next.blocked)
                {
                    cameFrom[next] = current;
                    open.Enqueue(next);
                }
            }
        }
        return null;
    }

    public static bool IsAllSearchingComplited()
    {
        // Destroyed instances, which are null under Unity's comparison, count as done.
        return s_all.TrueForAll(x => x == null || (!x.m_needUpdateLength && x.m_pathTarget == null));
    }

    public static List<PathToPlayerArea> GetPathsWithDist(int dist)
    {
        return s_all.FindAll(x => x != null && x.m_canBeEnemySpawner && x.m_pathLength == dist);
    }
}
