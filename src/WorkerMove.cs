using UnityEngine;

/// <summary>
/// Walks a worker to its enemy (prey or training target), else to the side of its workplace nearest
/// to it; with neither it stays where it is. A hunter that reaches its hut with meat delivers it there.
/// </summary>
public class WorkerMove : Move
{
    public static new WorkerMove Instance()
    {
        return new WorkerMove();
    }

    public override void Enter(BaseAgent agent)
    {
        base.Enter(agent);
        WorkerAgent worker = (WorkerAgent)agent;
        if (worker.enemy)
        {
            worker.MoveToPoint(worker.enemy.position);
            return;
        }
        if (worker.workPlace == null)
        {
            worker.MoveToPoint(worker.position);
            return;
        }

        // The footprint is not walkable, so the worker stops a metre outside it.
        Vector3 side = worker.workPlace.GetClosestPoint(worker.position);
        worker.MoveToPoint(side + (worker.position - side).normalized);
    }

    public override void OnCompleted(BaseAgent agent)
    {
        base.OnCompleted(agent);
        if (agent.HaveCondition(Conditions.HUNTER_WITH_MEAT))
        {
            agent.RemoveCondition(Conditions.HUNTER_WITH_MEAT);
            Debug.Log(agent.name + " brings meat to " + ((WorkerAgent)agent).workPlace.name);
        }
    }
}
