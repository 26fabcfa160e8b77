/*
 * Switches a worker to the role matching its assignment, then sets WORKER_CLOTHES_CHANGED. A
 * builder target wins over any workplace, and a worker without a workplace reverts to the plain
 * worker role. Otherwise the workplace's building type picks the role, and the worker is
 * registered in that building. All the work happens in Enter, so Update completes on the first
 * frame.
 */
using UnityEngine;

public class ChangeClothes : BaseTask
{
    public static ChangeClothes Instance()
    {
        return new ChangeClothes();
    }

    public override void Enter(BaseAgent agent)
    {
        // The cast assumes only worker agents run this task; any other agent type throws an
        // InvalidCastException here.
        WorkerAgent worker = (WorkerAgent)agent;
        BaseBuilding work_place = worker.workPlace;

        // Order matters: a pending build job overrides the workplace even when one is set.
        if (worker.builderTarget != null)
            worker.BecomeBuilder();
        else if (work_place == null)
            worker.BecomeWorker();
        else
        {
            // Building types with no case keep the worker's current role but are still registered
            // in place below.
            switch (work_place.type)
            {
                case BuildingType.SAWMILL:
                    worker.BecomeLumberjack();
                    break;
                case BuildingType.FARM_WHEAT:
                    worker.BecomeWheetGatherer();
                    break;
                case BuildingType.FARM:
                    worker.BecomeFarmer();
                    break;
                case BuildingType.MINING_GOLD:
                    worker.BecomeGoldMiner();
                    break;
                case BuildingType.MINING_STONE:
                    worker.BecomeGoldMiner();
                    break;
                case BuildingType.FISH_HOUSE:
                    worker.BecomeFisher();
                    break;
                case BuildingType.CHURCH:
                    worker.BecomePastor();
                    break;
                case BuildingType.TAVERN:
                    worker.BecomeBartender();
                    break;
                case BuildingType.WINDMILL:
                    worker.BecomeMiller();
                    break;
                case BuildingType.HUNTER_HUT:
                    worker.BecomeHunter();
                    break;
                case BuildingType.BARRACK_MELLEE:
                    // Melee barracks need recruit data to pick the unit kind; with no data, or
                    // with another kind, the role does not change.
                    if (worker.recruitData != null)
                    {
                        switch (worker.recruitData.type)
                        {
                            case AgentType.KNIGHT:
                                worker.BecomeKnightBeginner();
                                break;
                            case AgentType.KNIGTS2H:
                                worker.BecomeKnight2HBeginner();
                                break;
                            case AgentType.SPEARMAN:
                                worker.BecomeSpearmanBeginner();
                                break;
                        }
                    }
                    break;
                case BuildingType.BARRACK_RANGED:
                    worker.BecomeArcherBeginner();
                    break;
                case BuildingType.BUILDERS_GUILD:
                    worker.BecomeBuilder();
                    break;
                case BuildingType.MARKET:
                    worker.BecomeCityTrader();
                    break;
                case BuildingType.SIEGE_WORKSHOP:
                    worker.BecomeBuilder();
                    break;
            }
            // Runs for every workplace, including types with no matching case.
            work_place.SetWorkerInPlace(worker, true);
        }

        agent.AddCondition(Conditions.WORKER_CLOTHES_CHANGED);
    }

    public override TaskStatus Update(BaseAgent agent)
    {
        return TaskStatus.COMPLETED;
    }

    public override void Exit(BaseAgent agent)
    {
        base.Exit(agent);
    }
}
