/*
 * Keeps the captured map cells without duplicates and raises onCaptureAreaIncreased once for each
 * newly added cell.
 */
using System.Collections.Generic;

/// <summary>
/// The cells the player holds.
/// </summary>
[System.Serializable]
public class CapturedArea
{
    public delegate void CaptureAreaIncreased(MapCell cell);
    public event CaptureAreaIncreased onCaptureAreaIncreased;

    [UnityEngine.SerializeField]
    List<MapCell> m_cells = new List<MapCell>();

    public bool HaveCell(MapCell cell)
    {
        return m_cells.Contains(cell);
    }

    public void AddCell(MapCell cell)
    {
        if (HaveCell(cell))
            return;

        m_cells.Add(cell);
        // Raised after the cell is stored, so handlers already find it in the area.
        onCaptureAreaIncreased?.Invoke(cell);
    }
}
