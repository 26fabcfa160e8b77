using UnityEngine;
using Pathfinding;
using System.Collections.Generic;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

public class TagChangerMono : MonoBehaviour
{
    public float radius { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
}
