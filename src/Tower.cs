/*
 * A building whose combat area is simply its footprint.
 */
using UnityEngine;

public class Tower : BaseBuilding
{
    public bool IsPointInCombatSize(Vector3 point)
    {
        return IsPointInFootprint(point);
    }
}
