/*
 * Passes the enemy direction angle and distance chosen in the interface to EnemyManager, logging
 * each value.
 */
using UnityEngine;

[System.Serializable]
public class EnemyGUI
{
    public void SetDirectionAngle(float angle)
    {
        Debug.Log("Enemy direction: " + angle + " degrees");
        EnemyManager.instance.UpdateEnemyDirrectionHelperAngle(angle);
    }

    public void SetDistance(float distance)
    {
        Debug.Log("Enemy distance: " + distance);
        EnemyManager.instance.UpdateEnemyDirrectionSize(distance);
    }
}
