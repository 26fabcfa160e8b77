// Stand-in for GPU Instancer: prototypes and instance registration.
using GPUInstancer.CrowdAnimations;
using UnityEngine;

namespace GPUInstancer;

public class GPUInstancerPrototype : ScriptableObject
{
    public GameObject prefabObject;
}

public static class GPUInstancerAPI
{
    /// <summary>
    /// Only lists it here; GPU Instancer also registers it for drawing.
    /// </summary>
    public static void AddPrefabInstance(GPUICrowdManager manager, GPUICrowdPrefab prefabInstance)
    {
        if (!manager.instances.Contains(prefabInstance)) manager.instances.Add(prefabInstance);
    }

    public static void RemovePrefabInstance(GPUICrowdManager manager, GPUICrowdPrefab prefabInstance)
    {
        manager.instances.Remove(prefabInstance);
    }
}
