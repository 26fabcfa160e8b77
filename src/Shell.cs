/*
 * Base projectile that seeds its current and previous positions from the transform on enable. It
 * also gives subclasses a helper that chops every tree in a radius, pushing each one horizontally
 * away from the given point.
 */
using UnityEngine;

public class Shell : Projectile
{
    protected virtual void OnEnable()
    {
        pos = transform.position;
        prevPos = pos;
    }
    protected void DestroyTrees(Vector3 position, float radius)
    {
        foreach (Tree2 tree in TreesGenerator.instance.GetTreesInRadius(position, false, radius))
        {
            Vector3 direction = (tree.position - position).normalized;
            direction.y = 0;
            tree.Chop(direction, true);
        }
    }
    protected Vector3 prevPos = Vector3.zero;
    protected Vector3 pos = Vector3.zero;
}
