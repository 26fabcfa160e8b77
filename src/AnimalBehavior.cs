using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class AnimalBehavior : BaseAIBehavior
{

}
