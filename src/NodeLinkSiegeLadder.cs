using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class NodeLinkSiegeLadder : MonoBehaviour
{
    public void CheckQueueSize()
    {
        throw new System.NotImplementedException();
    }
}
