/*
 * A scene singleton that registers wall positions and numbers their zones, so closest-position
 * lookups can stay inside one connected group.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Every place on the walls; places joined through their connections share a wall zone.
/// </summary>
public class OnWallPositionsManager : MonoBehaviour
{
    private static OnWallPositionsManager m_instance;

    List<CharacterWallPosition> m_positions = new List<CharacterWallPosition>();

    public static OnWallPositionsManager instance => m_instance;

    void OnEnable()
    {
        m_instance = this;
    }

    public void AddPosition(CharacterWallPosition position)
    {
        m_positions.Add(position);
        // Every add renumbers all zones from 1, so an existing position's zone ID can change when
        // another position joins.
        UpdateZones();
    }

    public void RemovePosition(CharacterWallPosition position)
    {
        m_positions.Remove(position);
    }

    public CharacterWallPosition GetClosestPosition(Vector3 point, int wallZoneID)
    {
        return GetClosestPosition(m_positions.FindAll(x => x.wallZoneID == wallZoneID), point);
    }

    /// <summary>
    /// A linear scan; on a tie the earlier position stays, and an empty list gives null.
    /// </summary>
    public static CharacterWallPosition GetClosestPosition(List<CharacterWallPosition> positions, Vector3 point)
    {
        CharacterWallPosition closest = null;
        foreach (CharacterWallPosition position in positions)
        {
            if (closest == null || Vector3.Distance(position.position, point) < Vector3.Distance(closest.position, point))
                closest = position;
        }
        return closest;
    }

    public void UpdateZones()
    {
        HashSet<CharacterWallPosition> visited = new HashSet<CharacterWallPosition>();
        // Zones count up from 1 in list order; e.g. A linked to B, with C alone, gives A and B
        // zone 1 and C zone 2.
        int zone = 0;
        foreach (CharacterWallPosition start in m_positions)
        {
            if (visited.Contains(start))
                continue;

            zone++;
            Stack<CharacterWallPosition> open = new Stack<CharacterWallPosition>();
            open.Push(start);
            visited.Add(start);
            while (open.Count > 0)
            {
                CharacterWallPosition current = open.Pop();
                current.wallZoneID = zone;
                foreach (CharacterWallPosition next in current.connections)
                {
                    // Add returns false for a position already seen, so each one is pushed and
                    // numbered once.
                    if (visited.Add(next))
                        open.Push(next);
                }
            }
        }
    }
}
