/*
 * Siege tower built on the ladder base that reports the SIEGE_TOWER position type and picks random
 * arrow targets on its body.
 */
using Pathfinding;
using UnityEngine;

public class SiegeTower : SiegeLadderBase
{
    float m_height = 4.2f;

    public override Vector3 GetArrowTarget()
    {
        // The point is spread across the combat size on x and z around the tower and rises from
        // its base up to m_height.
        Vector3 offset = new Vector3
            (
            Random.Range(0, m_combatSizeX) - m_combatSizeX / 2,
            Random.Range(0, m_height),
            Random.Range(0, m_combatSizeZ) - m_combatSizeZ / 2
            );

        return transform.position + offset;
    }

    public override NearBuildingPositionType nearBuildingPositionType { get { return NearBuildingPositionType.SIEGE_TOWER; } }
}
