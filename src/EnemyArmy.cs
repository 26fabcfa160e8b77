using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class EnemyArmy
{
    public EnemyArmy(float danger)
    {
    }

    public bool AllLineCreated()
    {
        throw new System.NotImplementedException();
    }

    public void Create(EnemyArmyData data)
    {
        throw new System.NotImplementedException();
    }

    public void Create(float a, float b)
    {
        throw new System.NotImplementedException();
    }

    public void Destroy()
    {
        throw new System.NotImplementedException();
    }

    public void DrawGizmos()
    {
        throw new System.NotImplementedException();
    }

    public void Update()
    {
        throw new System.NotImplementedException();
    }
}
