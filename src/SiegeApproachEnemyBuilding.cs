/*
 * Drives a siege to the enemy building it was given. Enter picks a near-building slot. RAM and
 * LADDER types target the slot's node, SIEGE_TOWER logs an error, and other types call
 * UpdateTarget. Without m_useNearBuildingPos the siege heads for the building position instead.
 * Each Update refreshes the slot and switches movement on or off from SIEGE_CANT_MOVE. It fails on
 * a missing slot or building, or when another agent holds the building's siegeMoveToSegment;
 * otherwise it defers to the base task. On completion the siege's linked agents are released.
 */
using Action.Fsm;
using UnityEngine;
using UnityEngine.Assertions;

public class SiegeApproachEnemyBuilding : ApproachEnemyBuilding
{
    private bool m_fail;
    protected SiegeBase m_siege;
    NearBuildingPosition m_nearBuildingPos;

    public static SiegeApproachEnemyBuilding Instance()
    {
        return new SiegeApproachEnemyBuilding();
    }

    public override void Enter(BaseAgent baseAgent)
    {
		base.Enter(baseAgent);

		m_siege = (SiegeBase)ho;
        m_nearBuildingPos = null;
        UpdateNearBuildingPosNearTargetBuilding();
        
        m_fail = false;
        ho.needAutoRepath = true;
        m_targetPosFound = true;

        if (m_useNearBuildingPos)
        {
            if (m_nearBuildingPos == null)
            {
                // No free slot was found. The flag makes the next Update fail the task.
                m_fail = true;
                return;
            }
            ho.SetNearBuildingPosition(m_nearBuildingPos);
            if (ho.agentType == AgentType.RAM || ho.agentType == AgentType.LADDER)
            {
                ho.SetTargetPos(m_nearBuildingPos.unitsGraphNodePosition);
            }
            else if (ho.agentType == AgentType.SIEGE_TOWER)
            {
				Debug.LogError("TODO!");
			}
            else
            {
                UpdateTarget();
            }
        }
        else
        {
            ho.SetTargetPos(ho.GetEnemyBuildingPosition());
        }
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        UpdateNearBuildingPosNearTargetBuilding();
        UpdateMoving();

        // A building claimed through siegeMoveToSegment by another agent counts as taken, so this
        // task fails.
        if (m_fail || m_enemyBuilding == null || (m_enemyBuilding.siegeMoveToSegment != null && m_enemyBuilding.siegeMoveToSegment != baseAgent))
        {
            baseAgent.RemoveCondition(Conditions.HAVE_ENEMY_BUILDING);
            return TaskStatus.FAILED;
        }

        var status = base.Update(baseAgent);

        if (status == TaskStatus.COMPLETED)
        {
            // Agents linked to the siege are let go once the building is reached.
            m_siege.ReleaseLinkedAgents();
        }
        return status;
    }

    public override void Exit(BaseAgent baseAgent)
	{
        base.Exit(baseAgent);
		// Auto repath, switched on in Enter, is switched off again on exit.
		baseAgent.needAutoRepath = false;
    }

    public override void OnFailed(BaseAgent baseAgent)
    {
		base.OnFailed(baseAgent);
		Agent agent = (Agent)baseAgent;
		agent.ResetEnemyObject();

        // A ladder-type siege also frees the position it blocked near the wall.
        if (m_siege is SiegeLadderBase)
        {
            ((SiegeLadderBase)agent).FreeBlockedPositionNearWall();
        }
    }

    public override void OnCompleted(BaseAgent baseAgent)
    {
        base.OnCompleted(baseAgent);
    }


	void UpdateMoving()
    {
        // Runs each Update before the fail checks. It stops the pathing while SIEGE_CANT_MOVE
        // holds and turns it back on once the condition clears.
        if(m_siege.HaveCondition(Conditions.SIEGE_CANT_MOVE))
        {
            m_siege.navAI.canMove = false;
        }
        else
        {
            if (!m_siege.navAI.canMove)
            {
                m_siege.navAI.canMove = true;
            }
        }
    }

    /// <summary>
    /// Keeps the position the siege drives to: the one the search found, else a free one of its
    /// type around the target building.
    /// </summary>
    void UpdateNearBuildingPosNearTargetBuilding()
    {
        // A new free slot is searched for only when none is held or the held one now has a main
        // agent. A slot taken by another siege is therefore replaced on the next Update.
        if (ho.nearBuildingPosition != null)
            m_nearBuildingPos = ho.nearBuildingPosition;
        else if (m_enemyBuilding != null && (m_nearBuildingPos == null || m_nearBuildingPos.HaveMainAgent()))
            m_nearBuildingPos = m_enemyBuilding.nearBuildingPositionsManager.GetFreeNearBuildingPositions(ho.nearBuildingPositionType, ho.mainGraphType, ho.mainGraphNode, true);
    }
}
