/*
 * Ladder siege that destroys itself by taking full-health damage when its last helper leaves
 * before it stands at a wall.
 */
using Pathfinding;
using UnityEngine;

public class SiegeLadder : SiegeLadderBase
{
    public override void OnEnable()
    {
        base.OnEnable();

    }
    public override void RemoveHelperAgent(Agent agent)
    {
        base.RemoveHelperAgent(agent);

        if (m_helperAgents.Count == 0 && !HaveCondition(Conditions.SIEGE_STAND_NEAR_WALL))
            TakeDamage(new DamageData(maxHealth));
    }

    public override NearBuildingPositionType nearBuildingPositionType { get { return NearBuildingPositionType.LADDER; } }
}
