using UnityEngine;

public class Tower : BaseBuilding
{
    public bool IsPointInCombatSize(Vector3 point)
    {
        Vector3 delta = GetClosestPoint(point) - point;
        delta.y = 0f;
        return delta.magnitude < 0.01f;
    }
}
