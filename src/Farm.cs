using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class Farm : BaseBuilding
{
    public void CheckIfAllAnimalsInsideFarm()
    {
        throw new System.NotImplementedException();
    }

    public FarmEatPlace GetFreeEatPlace()
    {
        throw new System.NotImplementedException();
    }
}
