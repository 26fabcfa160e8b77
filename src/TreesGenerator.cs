using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class TreesGenerator
{
    public static TreesGenerator instance { get { throw new System.NotImplementedException(); } }

    public List<Tree2> GetTreesInRadius(Vector3 position, bool flag, float radius)
    {
        throw new System.NotImplementedException();
    }
}
