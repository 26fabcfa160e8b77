/*
 * Keeps a static index from map cells to the wall segments passing through them, so a cell's
 * segments can be looked up directly. Add files a segment under the cells that hold its start,
 * midpoint and end. The alive property tells whether the segment's wall still stands.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A wall's line as seen from one map cell.
/// </summary>
public class LineSegmentInCell
{
    /// <summary>
    /// Shared by all instances and never cleared in this class, so segments of destroyed walls stay
    /// listed; check alive before use.
    /// </summary>
    static Dictionary<MapCell, List<LineSegmentInCell>> s_segments = new Dictionary<MapCell, List<LineSegmentInCell>>();

    BaseBuilding m_building;
    Vector3 m_start;
    Vector3 m_end;

    LineSegmentInCell(BaseBuilding building, Vector3 start, Vector3 end)
    {
        m_building = building;
        m_start = start;
        m_end = end;
    }

    public BaseBuilding building { get { return m_building; } }
    public Vector3 start { get { return m_start; } }
    public Vector3 end { get { return m_end; } }
    public bool alive { get { return m_building != null && !m_building.dead; } }

    public static void Add(BaseBuilding building, Vector3 start, Vector3 end)
    {
        LineSegmentInCell segment = new LineSegmentInCell(building, start, end);
        // A cell receives the segment only if the start, middle or end lies in it; points outside
        // every cell are skipped.
        foreach (Vector3 point in new Vector3[] { start, (start + end) / 2f, end })
        {
            MapCell cell = Map.instance.GetCell(point);
            if (cell == null)
                continue;

            if (!s_segments.TryGetValue(cell, out List<LineSegmentInCell> segments))
            {
                segments = new List<LineSegmentInCell>();
                s_segments.Add(cell, segments);
            }
            // Stops the same segment being filed twice when two sample points fall in one cell.
            if (!segments.Contains(segment))
                segments.Add(segment);
        }
    }

    public static List<LineSegmentInCell> GetLineSegments(MapCell cell)
    {
        // Returns null, not an empty list, for a cell with no segments.
        s_segments.TryGetValue(cell, out List<LineSegmentInCell> segments);
        return segments;
    }
}
