using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class WildAnimalSpawner
{
    public MapCell cell { get { throw new System.NotImplementedException(); } }

    public Vector3 GetRandomPoint()
    {
        throw new System.NotImplementedException();
    }

    public void RemoveAnimal(WildAnimal animal)
    {
        throw new System.NotImplementedException();
    }
}
