using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class Tree2
{
    public Vector3 position { get { throw new System.NotImplementedException(); } }

    public void Chop(Vector3 direction, bool flag)
    {
        throw new System.NotImplementedException();
    }
}
