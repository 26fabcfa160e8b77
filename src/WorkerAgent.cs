using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class WorkerAgent : Agent
{
    public BaseBuilding builderTarget { get { throw new System.NotImplementedException(); } }

    public bool canContinueRangedAttack { set { throw new System.NotImplementedException(); } }

    public RecruitData recruitData { get { throw new System.NotImplementedException(); } }

    public bool selectFromWorkingPlace { get { throw new System.NotImplementedException(); } }

    public BaseBuilding workPlace { get { throw new System.NotImplementedException(); } }

    public void BecomeArcherBeginner()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeBartender()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeBuilder()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeCityTrader()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeFarmer()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeFisher()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeGoldMiner()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeHunter()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeHunterWithMeat()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeKnight2HBeginner()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeKnightBeginner()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeLumberjack()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeMiller()
    {
        throw new System.NotImplementedException();
    }

    public void BecomePastor()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeSpearmanBeginner()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeWheetGatherer()
    {
        throw new System.NotImplementedException();
    }

    public void BecomeWorker()
    {
        throw new System.NotImplementedException();
    }

    public bool IsWorkingBuildingDeadOrNull()
    {
        throw new System.NotImplementedException();
    }

    public void MoveToPoint(Vector3 point)
    {
        throw new System.NotImplementedException();
    }

    public void ResetTrainingPlace()
    {
        throw new System.NotImplementedException();
    }

    public void ResetWork()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateRecruitTraining()
    {
        throw new System.NotImplementedException();
    }
}
