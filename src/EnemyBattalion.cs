using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class EnemyBattalion
{
    public EnemyLineData data { get { throw new System.NotImplementedException(); } }
}
