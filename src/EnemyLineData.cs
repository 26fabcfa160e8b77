using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class EnemyLineData : ScriptableObject
{
    public float distBetweenAgents;

    public AgentType enemyType;
}
