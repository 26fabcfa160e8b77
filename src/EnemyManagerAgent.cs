/*
 * Hidden enemy helper that does not walk. On enable it leaves the game's agent list, takes the
 * map's main target and runs a siege behaviour. TryFindWalls then moves it to a terrain point,
 * marks it able to attack and clears PATH_FOUND for a new search.
 */
using GPUInstancer.CrowdAnimations;
using Pathfinding;
using UnityEngine;

public class EnemyManagerAgent : Agent
{
    [SerializeField]
    private NearBuildingPositionType m_nearBuildingPositionType = NearBuildingPositionType.SIEGE_TOWER;

    public override void OnEnable()
    {
        m_needHealthbar = false;
        base.OnEnable();

        CreateBuildingHelperGraphSeeker();

        Game.instance.RemoveAgent(this);

        m_mainTarget = Map.instance.GetMainTarget();
        AddCondition(Conditions.ENEMY_HAVE_MAIN_TARGET);
        // Cleared first so that re-enabling does not add the wall keys a second time.
        m_pickBuildingsWhenNoPathFilter.Clear();
        m_pickBuildingsWhenNoPathFilter.Add(BuildingType.WOOD_WALL, true);
        m_pickBuildingsWhenNoPathFilter.Add(BuildingType.STONE_WALL, true);
        ChangeAIBehavior(new EnemyManagerHidenSiegeAgentBehavior());
        Think();
        m_navAI.canMove = false;
    }

    protected override void Think()
    {
        BaseThink();
    }

    public void TryFindWalls(Vector3 _position)
    {
        // Height comes from the terrain, so callers only need to supply x and z.
        _position.y = TerrainEditor.instance.terrain.SampleHeight(_position);
        position = _position;

        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        AddCondition(Conditions.CAN_ATTACK);
        RemoveCondition(Conditions.PATH_FOUND);

        m_navAI.UdateNearestNode(position);
    }

    public override NearBuildingPositionType nearBuildingPositionType => m_nearBuildingPositionType;
}
