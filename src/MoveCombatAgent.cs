/*
 * Movement base for combat agents; it stores the agent as ho for subclasses. The move fails when
 * the agent, off the walls, can strike while moving and has enemies in range. It also fails when
 * the on-wall destination is a tower top held by a trebuchet. Exit resets the on-wall path when
 * the agent is on it and a ladder remains ahead.
 */
using UnityEngine;

public class MoveCombatAgent : Move
{
    protected Agent ho;

    public static new MoveCombatAgent Instance()
    {
        return new MoveCombatAgent();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);
        ho = (Agent)baseAgent;
    }

    // fix blinking moving-attack
    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if(!baseAgent.HaveCondition(Conditions.PLAYER_UNIT_ON_WALLS) && baseAgent.HaveCondition(Conditions.CAN_ATTACK_WHILE_MOVING) && baseAgent.HaveCondition(Conditions.HAVE_ENEMIES_IN_ATTACK_RADIUS))
        {
            baseAgent.RemoveCondition(Conditions.CAN_ATTACK_WHILE_MOVING);
            return TaskStatus.FAILED;
        }

        if (TowerOccuiedByTrebuchet())
            return TaskStatus.FAILED;

        return base.Update(baseAgent);
    }

    public override void Exit(BaseAgent baseAgent)
    {
        base.Exit(baseAgent);
        if (ho.useOnWallPath && ho.inOnWallPath && ho.onWallPath.pathSet && ho.GetFirstLadderInWay() != null)
            ho.onWallPath.Reset();
    }

    bool TowerOccuiedByTrebuchet()
    {
        if (ho.useOnWallPath && ho.inOnWallPath && ho.finalTargetWallPosition != null && ho.finalTargetWallPosition.isOnTopOfTower && ho.finalTargetWallPosition.occupiedByTrebuchet)
        {
            // If the agent already stands within the tower's combat area, it is placed inside the
            // building; either way the move fails.
            if(ho.finalTargetWallPosition.building is Tower && ((Tower)ho.finalTargetWallPosition.building).IsPointInCombatSize(ho.position))
            {
                ho.SetInsideBuilding(ho.finalTargetWallPosition.building);
                ho.AddCondition(Conditions.STAND_IN_BUILDING);
            }

            return true;
        }

        return false;
    }
}
