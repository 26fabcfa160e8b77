using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class GraphUpdater : MonoBehaviour
{
    public bool destroyOnUpdate { set { throw new System.NotImplementedException(); } }

    public event System.Action OnGraphUpdated;

    public void ResetNodesUnderBuilding()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateGraph(Vector3 position, Vector3 size)
    {
        throw new System.NotImplementedException();
    }
}
