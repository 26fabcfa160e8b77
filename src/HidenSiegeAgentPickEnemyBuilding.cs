/*
 * Picks an enemy building for a hidden siege agent with the base picking logic, but offers only
 * the map's main target as a candidate and adds no extra radius.
 */
using System.Collections.Generic;
using UnityEngine;

public class HidenSiegeAgentPickEnemyBuilding : PickEnemyBuilding
{
    public static HidenSiegeAgentPickEnemyBuilding Instance()
    {
        return new HidenSiegeAgentPickEnemyBuilding();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        m_additionalRadius = 0;
        baseAgent.RemoveCondition(Conditions.CAN_ATTACK);
        m_agent = baseAgent as Agent;
        m_agent.ResetEnemyObject();
        base.Enter(baseAgent);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        return base.Update(baseAgent);
    }

    public override void Exit(BaseAgent baseAgent)
    {
        base.Exit(baseAgent);
        baseAgent.RemoveCondition(Conditions.HAVE_ENEMY_BUILDING);
        // A castle pick counts as a failed path, so HAVE_ENEMY_BUILDING is not re-added, even
        // though PATH_FOUND always is.
        if(m_agent.enemy && m_agent.enemy is BaseBuilding && ((BaseBuilding)m_agent.enemy).type == BuildingType.CASTLE)
            m_pathFail = true;

        baseAgent.AddCondition(Conditions.PATH_FOUND);
        if(!m_pathFail)
            baseAgent.AddCondition(Conditions.HAVE_ENEMY_BUILDING);
    }

    protected override List<BaseBuilding> buildingToPickFrom
    {
        get
        {
            List<BaseBuilding> buildings = new List<BaseBuilding>();
            // Single-item list; the base class picks only from this.
            buildings.Add(Map.instance.GetMainTarget());
            return buildings;
        }
    }
}
