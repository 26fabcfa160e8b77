using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class EnemyArmyInCell : EnemyArmy
{
    public EnemyArmyInCell(MapCell cell, float danger) : base(danger)
    {
    }
}
