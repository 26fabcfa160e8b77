using UnityEngine;

/// <summary>
/// A piece of wall along its local x axis; its line is registered in the map cells it crosses.
/// </summary>
public class BaseWallSegment : BaseBuilding
{
    bool m_segmentAdded;

    public override void OnEnable()
    {
        base.OnEnable();
        if (m_segmentAdded)
            return;

        m_segmentAdded = true;
        Vector3 halfLength = transform.rotation * new Vector3(m_size.x / 2f, 0f, 0f);
        LineSegmentInCell.Add(this, position - halfLength, position + halfLength);
    }

    public CharacterWallPosition GetClosestCharacterWallPositoin(Vector3 point)
    {
        return OnWallPositionsManager.GetClosestPosition(onWallPositionsList, point);
    }
}
