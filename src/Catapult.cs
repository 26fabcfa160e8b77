using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class Catapult : Agent
{
    public float damageRadius { get { throw new System.NotImplementedException(); } }

    public void AttackAnim()
    {
        throw new System.NotImplementedException();
    }
}
