/*
 * Parks a ladder-type siege at a wall and sets it up once it faces its target. Enter stops
 * navigation and sets a flat look direction toward the enemy for the base Stand task. When Stand
 * reports m_lookAtTarget, it sets SIEGE_STAND_NEAR_WALL and plays the near-wall animation. It then
 * claims the near-building slots of the target and of nearby walls that share its wallZoneID. It
 * fails on SIEGE_INACTIVE, or for a SiegeLadder whose enemy is gone.
 */
using Action.Fsm;
using System.Collections.Generic;
using UnityEngine;

public class SiegeStandNearWall : Stand
{
    private SiegeLadderBase m_siegeLadderBase;
    public static SiegeStandNearWall Instance()
    {
        return new SiegeStandNearWall();
    }

    public override void Enter(BaseAgent baseAgent)
    {
		base.Enter(baseAgent);

        m_siegeLadderBase = (SiegeLadderBase)baseAgent;
        baseAgent.EnableNavAIMovement(false);
        baseAgent.StopInPosition();

		m_useLookAim = true;
		m_lookAim = m_siegeLadderBase.enemy.position - m_siegeLadderBase.position;
        // The height is zeroed before Normalize so the direction stays horizontal. For example, an
        // offset of (3, 2, 4) becomes (0.6, 0, 0.8).
        m_lookAim.y = 0;
        m_lookAim.Normalize();
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        base.Update(baseAgent);

        if(baseAgent.HaveCondition(Conditions.SIEGE_INACTIVE))
        {
            return TaskStatus.FAILED;
        }

        if(m_siegeLadderBase.EnemyDeadOrNull() && baseAgent is SiegeLadder)
        {
            // The ladder takes damage equal to its own maxHealth when its enemy is dead or null.
            m_siegeLadderBase.TakeDamage(new DamageData(m_siegeLadderBase.maxHealth));
            return TaskStatus.FAILED;
        }

        // Checking the condition makes this setup run only once while SIEGE_STAND_NEAR_WALL is
        // set.
        if (m_lookAtTarget && !baseAgent.HaveCondition(Conditions.SIEGE_STAND_NEAR_WALL))
        {
            baseAgent.AddCondition(Conditions.SIEGE_STAND_NEAR_WALL);
            m_siegeLadderBase.PlayNearWallAnim();
            BaseBuilding enemyBuilding = ((BaseBuilding)m_siegeLadderBase.enemy);

            enemyBuilding.nearBuildingPositionsManager.SetMainAgentOfAllPositions(m_siegeLadderBase);
            m_siegeLadderBase.AddAdditionalOccupiedNearBuildingPositions(enemyBuilding.nearBuildingPositionsManager);

            CharacterWallPosition wallPosition = null;
            // Only the target's first on-wall position defines the wall zone. With no on-wall
            // position, no neighbours are claimed.
            if (enemyBuilding.onWallPositionsList.Count > 0)
            {
                wallPosition = enemyBuilding.onWallPositionsList[0];
            }

            var buildingFilter = new Dictionary<BuildingType, bool>(); 
            buildingFilter.Add(BuildingType.WOOD_WALL, true);
            buildingFilter.Add(BuildingType.STONE_WALL, true);

            // Only wooden and stone walls within 7 units of the ladder are considered.
            var nearbyBuildings = Map.instance.GetBuildingsInRadius(m_siegeLadderBase.position, 7.0f, buildingFilter);
            var buildingsOnSameWallID = new List<BaseBuilding>();
            foreach(var nBuilding in nearbyBuildings)
            {
                if (nBuilding == enemyBuilding)
                {
                    continue;
                }
                // A neighbour counts as the same wall when its first on-wall position has the same
                // wallZoneID.
                if (wallPosition != null && nBuilding.onWallPositionsList.Count > 0 && nBuilding.onWallPositionsList[0].wallZoneID == wallPosition.wallZoneID)
                {
                    buildingsOnSameWallID.Add(nBuilding);
                }
            }

            foreach(var nBuilding in buildingsOnSameWallID)
            {
                nBuilding.nearBuildingPositionsManager.SetMainAgentOfAllPositions(m_siegeLadderBase);
                m_siegeLadderBase.AddAdditionalOccupiedNearBuildingPositions(nBuilding.nearBuildingPositionsManager);
            }
        }

        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {

    }
}
