/*
 * Moves a combat agent toward an enemy building, either straight at the building or to a free
 * stand position around it. Enter picks the mode and starts the first search. Update rechecks
 * reachability once per second, retries when the chosen position is lost or taken, and completes
 * when the agent arrives or is close enough to strike. The asynchronous path callback and Update
 * share m_reachablePositions, m_targetPosFound and m_pathFailed.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;

public class ApproachEnemyBuilding : MoveCombatAgent
{
    /// <summary>
    /// True only for melee agents whose subclass allows it; selects stand-position mode instead of
    /// heading straight for the building.
    /// </summary>
    protected bool m_useNearBuildingPos;
    protected BaseBuilding m_enemyBuilding;
    protected bool m_targetPosFound;
    protected bool m_pathFailed;

    /// <summary>
    /// Seconds between reachability checks in Update; on a new task the countdown field starts at
    /// zero, so the first Update checks at once.
    /// </summary>
    private const float MAX_PATH_POSSIBLE_CHECK_TIME = 1f;
    private float m_pathPossibleCheckTime;

    /// <summary>
    /// Holds at most three candidates in the same order as the target array given to the
    /// multi-target search, so the callback's chosen index maps back into this list.
    /// </summary>
    List<NearBuildingPosition> m_reachablePositions = new List<NearBuildingPosition>();

    public static ApproachEnemyBuilding Instance()
    {
        return new ApproachEnemyBuilding();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        // Must run first, because the base Enter casts the agent into ho, which every following
        // line uses.
        base.Enter(baseAgent);

        m_targetPosFound = false;
        m_pathFailed = false;
        if (ho.faction == Factions.ORCS)
            ho.ResetFormation();

        m_useNearBuildingPos = ho.combatType == AgentCombatType.MELEE_COMBAT && this.addUseNearBuildingPos;
        m_enemyBuilding = (BaseBuilding)ho.enemy;
        if (ho.useOnWallPath)
            ho.onWallPath.Reset();

        if (m_useNearBuildingPos)
        {
            FindClosestNearBuildingPosition();
        }
        else
        {
            UpdateTarget(true);
            m_targetPosFound = true;
        }
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if (ho.EnemyDeadOrNull())
        {
            ho.ResetEnemyObject();
            return TaskStatus.FAILED;
        }

        if (m_pathFailed)
            return TaskStatus.FAILED;

        m_pathPossibleCheckTime -= Time.deltaTime;
        if (m_pathPossibleCheckTime < 0f)
        {
            m_pathPossibleCheckTime = MAX_PATH_POSSIBLE_CHECK_TIME;
            // Fails the task when the building's positions of this agent's type cannot be reached
            // from its current graph node.
            if (!m_enemyBuilding.nearBuildingPositionsManager.IsPathPossible(ho.nearBuildingPositionType, ho.mainGraphType, ho.mainGraphNode))
                return TaskStatus.FAILED;
        }

        base.Update(baseAgent);
        if (!m_targetPosFound)
            return TaskStatus.NOT_COMPLETED;

        // In direct mode the task completes within two thirds of the attack radius: for a radius
        // of 3, that is under 2 units.
        if (m_useNearBuildingPos)
        {
            // The stand position can be lost or claimed by another agent during the walk; a new
            // search replaces it.
            if (ho.nearBuildingPosition == null || ho.nearBuildingPosition.HaveMainAgent())
            {
                FindClosestNearBuildingPosition();
                return TaskStatus.NOT_COMPLETED;
            }

            // Lets the agent stop just short of the path end, with under 0.4 units left, if the
            // enemy is already inside its attack radius.
            bool closeToAttack = (ho.navAI.remainingDistance < 0.4f) && ho.IsAgentInAttackRadius(ho.enemy);
            if ((!ho.inOnWallPath) && ho.pathFound && (ho.navAI.reachedEndOfPath || closeToAttack) && !(ho.nearBuildingPosition.HaveMainAgent()))
            {
                // Claims the position, so other agents running this task see HaveMainAgent and
                // search again.
                ho.nearBuildingPosition.SetMainAgent(ho, true);
                return TaskStatus.COMPLETED;
            }
        }
        else if (Vector3.Distance(ho.position, ho.GetEnemyBuildingPosition()) < ho.attackRadius*0.66f)
            return TaskStatus.COMPLETED;

        // Reached only while the agent is still approaching; the target is refreshed without
        // forcing an immediate search.
        ho.IncAgentRVORadius();
        UpdateTarget(false);

        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {
        base.Exit(baseAgent);
    }
    
    public override void OnFailed(BaseAgent baseAgent)
    {
        base.OnFailed(baseAgent);
        baseAgent.RemoveCondition(Conditions.OUT_OF_STAND_POSITION);
    }

    public override void OnCompleted(BaseAgent baseAgent)
    {
        base.OnCompleted(baseAgent);
        baseAgent.AddCondition(Conditions.ENEMY_IN_ATTACK_RADIUS);
    }

    void FindClosestNearBuildingPosition()
    {
        m_pathFailed = false;
        m_targetPosFound = false;
        m_reachablePositions = new List<NearBuildingPosition>();
        // Scans in the manager's shuffled order and stops at the third match. The candidates are a
        // random set of up to three free positions of the agent's type that have a graph path.
        foreach (NearBuildingPosition pos in m_enemyBuilding.nearBuildingPositionsManager.shuffledPositions)
        {
            if (pos.type == ho.nearBuildingPositionType && pos.free && PathUtilities.IsPathPossible(ho.mainGraphNode, pos.GetGraphNode(ho.mainGraphType)))
            {
                m_reachablePositions.Add(pos);
                if (m_reachablePositions.Count == 3)
                    break;
            }
        }

        // One candidate is set directly. Several go to a multi-target search that reports through
        // OnPathFound. None sets m_pathFailed, which Update turns into FAILED.
        if (m_reachablePositions.Count == 1)
            SetFoundTarget(m_reachablePositions[0]);
        else if (m_reachablePositions.Count > 1)
        {
            Vector3[] targetVectors = new Vector3[m_reachablePositions.Count];
            for (int i = 0; i < m_reachablePositions.Count; ++i)
                targetVectors[i] = m_reachablePositions[i].position;

            ho.closestEnemySeeker.StartMultiTargetPath(ho.position, targetVectors, true, OnPathFound, 1);
        }
        else
            m_pathFailed = true;
    }

    void OnPathFound(Path path)
    {
        if (path.error)
            m_pathFailed = true;
        else
        {
            MultiTargetPath multiTargetPath = (MultiTargetPath)path;
            // The chosen target can still be marked unreachable; that case fails just like a
            // search error.
            if (multiTargetPath.targetsFound[multiTargetPath.chosenTarget])
                SetFoundTarget(m_reachablePositions[multiTargetPath.chosenTarget]);
            else
                m_pathFailed = true;
        }
    }

    void SetFoundTarget(NearBuildingPosition position)
    {
        m_targetPosFound = true;
        ho.SetNearBuildingPosition(position);
        UpdateTarget(true);
    }

    public void UpdateTarget(bool searchNow = false)
    {
        Vector3 targetPos = m_useNearBuildingPos ? ho.nearBuildingPosition.position : m_enemyBuilding.position;
        Vector3 fastFixOffset = Vector3.forward*0.4f; // for path is 40 cm out of near positions
        // While an on-wall path is set, it owns the agent's target, so the building position is
        // not applied over it.
        if (!ho.onWallPath.pathSet)
            ho.SetTargetPos(targetPos + fastFixOffset, searchNow);
    }

    /// <summary>
    /// Subclasses can return false to force the direct approach even for melee agents.
    /// </summary>
    protected virtual bool addUseNearBuildingPos
    {
        get
        {
            return true;
        }
    }
}
