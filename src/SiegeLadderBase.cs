/*
 * Base for sieges that attach to a wall and become walkable. PlayNearWallAnim starts the animation
 * and reserves wall spots near the foot. When the animator reports the end through
 * NearWallAnimationEnded, walkable geometry is enabled and the graph updater rebuilds a box around
 * the siege. OnGraphUpdated then activates the node links and wall positions, connects them to the
 * wall, marks the siege as updated and inactive, drops the formation and releases all agents. On
 * death the links and positions go away, and the graph is either rebuilt without the walkable
 * geometry or the updater is destroyed.
 */
using Pathfinding;
using System.Collections.Generic;
using UnityEngine;

public class SiegeLadderBase : SiegeBase
{
    /// <summary>
    /// Size and local offset of the box handed to the graph updater.
    /// </summary>
    [SerializeField] protected Vector3 m_graphRebuildSize = Vector3.one;
    [SerializeField] protected Vector3 m_graphRebuildOffset = Vector3.zero;

    [SerializeField] protected List<NodeLinkSiegeLadder> m_links = new List<NodeLinkSiegeLadder>();

    [SerializeField] protected GameObject m_graphUpdater_prefab = null;

    [SerializeField] protected GameObject m_graphWalkable = null;

    [SerializeField] protected GameObject m_agentWalkable = null;

    [Space(10), SerializeField] PenaltyChanger m_penaltyChanger = null;

    [Space(10), SerializeField] List<CharacterWallPosition> m_positions = new List<CharacterWallPosition>();

    /// <summary>
    /// A subset of positions, each joined in both directions to the nearest wall position after the
    /// graph update.
    /// </summary>
    [SerializeField] List<CharacterWallPosition> m_positionsConnectedWithWall = new List<CharacterWallPosition>();

    BaseWallSegment m_closestSegmentToMainTarget;

    protected GraphUpdater m_graphUpdater;

    bool m_queueFull;

    bool m_positionNearWallBlocked;

    /// <summary>
    /// Wall spots reserved by BlockNearBuildingPosition and released by
    /// FreeBlockedPositionNearWall.
    /// </summary>
    List<NearBuildingPosition> m_blockedPositions = new List<NearBuildingPosition>();

    /// <summary>
    /// OnGraphUpdated acts only once this is set by the animation end.
    /// </summary>
    bool m_animEnd;

    List<NearBuildingPositionsManager> m_additionalOccupiedNearBuildingPositions = new List<NearBuildingPositionsManager>();

    public override void OnEnable()
    {
        base.OnEnable();

        if(m_graphWalkable)
            m_graphWalkable.SetActive(false);

        if (m_agentWalkable)
            m_agentWalkable.SetActive(false);

        // A graph updater is created as a child on every enable and subscribed to here.
        m_graphUpdater = Instantiate(m_graphUpdater_prefab, transform).GetComponent<GraphUpdater>();
        m_graphUpdater.OnGraphUpdated += OnGraphUpdated;

        m_excludeBuildingsInRadius = null;

        // Radius searches keep only stone and wood walls.
        m_filterBuildingsInRadius = new Dictionary<BuildingType, bool>();
        m_filterBuildingsInRadius.Add(BuildingType.STONE_WALL, true);
        m_filterBuildingsInRadius.Add(BuildingType.WOOD_WALL, true);

        // Wall positions stay inactive until the graph update activates them.
        foreach (CharacterWallPosition position in m_positions)
        {
            position.removeConnectionsOnDisable = false;
            position.gameObject.SetActive(false);
        }

        m_pickBuildingsWhenNoPathFilter.Clear();
        m_pickBuildingsWhenNoPathFilter.Add(BuildingType.WOOD_WALL, true);
        m_pickBuildingsWhenNoPathFilter.Add(BuildingType.STONE_WALL, true);
    }
    public override void OnDisable()
    {
        base.OnDisable();
        m_graphUpdater.OnGraphUpdated -= OnGraphUpdated;
    }

    public override void Init()
    {
        base.Init();

        RemoveCondition(Conditions.CAN_UPDATE_CLOSEST_ENEMIES);

        m_aiBehavior = new LadderSiegeBehavior();
        m_aiBehavior.Init(this);
    }

    protected override void Think()
    {
        // Once an enemy is in the main target cell the siege turns inactive, which skips movement
        // and target updates, though BaseThink still runs.
        if (HaveCondition(Conditions.ENEMY_IN_MAIN_TARGET_CELL))
        {
            AddCondition(Conditions.SIEGE_INACTIVE);
        }

        if(!HaveCondition(Conditions.SIEGE_INACTIVE))
        {
            SiegeBaseThink();
            UpdateSurfaceType();
            UpdateCellUnderAgent();
            UpdateMainTarget();
            FindBuildingsInRadius();
            ChopTreesInRadius();
        }

        if (HaveCondition(Conditions.SIEGE_STAND_NEAR_WALL))
        {
            // The link queue checks run as an A* work item, inside the pathfinding update.
            AstarPath.active.AddWorkItem(delegate (IWorkItemContext context)
            {
                foreach(NodeLinkSiegeLadder link in m_links)
                {
                    link.CheckQueueSize();
                }
            });
        }

        BaseThink();
    }

    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();

        Gizmos.color = Color.white;

        // The box is drawn raised by half its height minus one unit from the offset point.
        Gizmos.DrawWireCube(transform.TransformPoint(m_graphRebuildOffset) + new Vector3(0, m_graphRebuildSize.y / 2 - 1, 0), new Vector3(m_graphRebuildSize.x, m_graphRebuildSize.y, m_graphRebuildSize.z));
    }
    /// <summary>
    /// Assumes both walkable objects are assigned, because they are toggled without null checks.
    /// </summary>
    protected void RebuildGraph(bool enablePhysics, bool destroyOnUpdate)
    {
        m_graphWalkable.SetActive(enablePhysics);
        m_agentWalkable.SetActive(enablePhysics);

        m_graphUpdater.destroyOnUpdate = destroyOnUpdate;
        m_graphUpdater.UpdateGraph(transform.TransformPoint(m_graphRebuildOffset), m_graphRebuildSize);
    }

    protected override void Die()
    {
        base.Die();

        // The updater is detached from the siege before it is rebuilt or destroyed.
        m_graphUpdater.transform.parent = null;

        m_unityAnimator.enabled = false;

        m_graphWalkable.SetActive(false);
        m_agentWalkable.SetActive(false);

        foreach(NodeLinkSiegeLadder link in m_links)
        {
            link.gameObject.SetActive(false);
        }
        foreach (CharacterWallPosition position in m_positions)
        {
            position.ClearConnections();
            position.gameObject.SetActive(false);
        }

        foreach (NearBuildingPositionsManager nBPManager in m_additionalOccupiedNearBuildingPositions)
            nBPManager.ResetMainAgentOfAllPositions(this);
        m_additionalOccupiedNearBuildingPositions.Clear();

        // At a wall the graph is rebuilt with walkable geometry off and the updater set to destroy
        // itself afterwards; otherwise the updater is destroyed directly.
        if (HaveCondition(Conditions.SIEGE_STAND_NEAR_WALL))
            RebuildGraph(false, true);
        else
            Destroy(m_graphUpdater.gameObject);


        FreeBlockedPositionNearWall();
    }

    public void PlayNearWallAnim()
    {
        // The current enemy must be a BaseBuilding, because BlockNearBuildingPosition casts it.
        m_unityAnimator.SetTrigger("nearWall");
        BlockNearBuildingPosition(position);
    }
    public void NearWallAnimationEnded()
    {
        m_animEnd = true;

        RebuildGraph(true, false);

        DisableRVO();
    }

    /// <summary>
    /// The free spots of the wall next to the ladder's foot are taken, so no agent stands in its
    /// way.
    /// </summary>
    public void BlockNearBuildingPosition(Vector3 ladderPos)
    {
        foreach (NearBuildingPosition nearBuildingPosition in ((BaseBuilding)enemy).nearBuildingPositionsManager.shuffledPositions)
        {
            // Only free spots within 2 units are taken, and each one is recorded for release.
            if (nearBuildingPosition.free && Vector3.Distance(nearBuildingPosition.position, ladderPos) < 2f)
            {
                nearBuildingPosition.SetMainAgent(this, false);
                m_blockedPositions.Add(nearBuildingPosition);
            }
        }
        m_positionNearWallBlocked = true;
    }
    public void FreeBlockedPositionNearWall()
    {
        foreach(NearBuildingPosition nearBuildingPosition in m_blockedPositions)
        {
            // Spots already destroyed are skipped.
            if(nearBuildingPosition != null)
                nearBuildingPosition.RemoveAgent(this, true);
        }
        m_blockedPositions.Clear();

        m_positionNearWallBlocked = false;

        m_graphUpdater.ResetNodesUnderBuilding();
    }

    void OnGraphUpdated()
    {
        // The handler removes itself after the first update it receives, whether or not the
        // animation has ended.
        if(m_animEnd)
        {
            foreach (NodeLinkSiegeLadder link in m_links)
            {
                link.gameObject.SetActive(true);
            }

            foreach (CharacterWallPosition position in m_positions)
            {
                position.gameObject.SetActive(true);
                position.UpdateNode();
            }

            foreach (CharacterWallPosition position in m_positionsConnectedWithWall)
            {
                // The enemy is cast to BaseWallSegment here.
                CharacterWallPosition closestPosition = ((BaseWallSegment)enemy).GetClosestCharacterWallPositoin(position.position);


                position.AddConnection(closestPosition);
                closestPosition.AddConnection(position);
            }

            OnWallPositionsManager.instance.UpdateZones();

            AddCondition(Conditions.SIEGE_GRAPH_UPDATED);
            AddCondition(Conditions.SIEGE_INACTIVE);

            // The formation is flagged for destruction and dropped, and ReleaseAgents then frees
            // helpers, agents in way and linked agents.
            if(m_linkedAgentsFormation)
            {
                m_linkedAgentsFormation.m_needDestroy = true;
                m_linkedAgentsFormation = null;
            }

            ReleaseAgents();
        }

        m_graphUpdater.OnGraphUpdated -= OnGraphUpdated;
    }

    public void AddAdditionalOccupiedNearBuildingPositions(NearBuildingPositionsManager nbpManager)
    {
        m_additionalOccupiedNearBuildingPositions.Add(nbpManager);
    }

    public bool positionNearWallBlocked { get { return m_positionNearWallBlocked; } }
}
