// Stand-in for GPU Instancer: crowd instances, their four current clips and clip times (no drawing).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GPUInstancer.CrowdAnimations;

public struct GPUIAnimationClipData
{
    public AnimationClip animationClip;
    public float speed;
    /// <summary>
    /// This stub drops clipStartTime, while GPU Instancer keeps it in the clip data.
    /// </summary>
    public GPUIAnimationClipData(AnimationClip animationClip, float clipStartTime, float speed) { this.animationClip = animationClip; this.speed = speed; }
}

[Serializable]
public class GPUICrowdAnimator
{
    public GPUIAnimationClipData[] currentAnimationClipData = new GPUIAnimationClipData[4];
    public Vector4 currentAnimationClipDataWeights;
    public float[] clipTimes = new float[4];
}

public class GPUICrowdPrototype : GPUInstancerPrototype
{
    public List<AnimationClip> clips = new();
}

public class GPUICrowdPrefab : MonoBehaviour
{
    public GPUICrowdAnimator crowdAnimator = new();
    public GPUICrowdPrototype prefabPrototype;
}

public class GPUICrowdManager : MonoBehaviour
{
    public List<GPUInstancerPrototype> prototypeList = new();
    public List<GPUICrowdPrefab> instances = new();

    void Update()
    {
        instances.RemoveAll(i => !i);
        foreach (var i in instances)
        {
            var a = i.crowdAnimator;
            for (int k = 0; k < 4; k++) if (a.currentAnimationClipData[k].animationClip) a.clipTimes[k] += Time.deltaTime * a.currentAnimationClipData[k].speed;
        }
    }
}

public static class GPUICrowdAPI
{
    static int Index(GPUICrowdPrefab crowdInstance, AnimationClip clip) =>
        clip ? Array.FindIndex(crowdInstance.crowdAnimator.currentAnimationClipData, d => d.animationClip == clip) : -1;

    public static float GetAnimationTime(GPUICrowdPrefab crowdInstance, AnimationClip animationClip)
    {
        int k = Index(crowdInstance, animationClip);
        return k < 0 ? 0 : crowdInstance.crowdAnimator.clipTimes[k];
    }

    /// <summary>
    /// This stub ignores transitionTime and swaps the clip into all four slots at once, unlike GPU
    /// Instancer, which blends it in over that time.
    /// </summary>
    public static void StartAnimation(GPUICrowdPrefab crowdInstance, AnimationClip animationClip, float startTime = -1, float speed = 1, float transitionTime = 0)
    {
        var a = crowdInstance.crowdAnimator;
        a.currentAnimationClipData = new GPUIAnimationClipData[4];
        a.currentAnimationClipData[0] = new GPUIAnimationClipData(animationClip, Time.time, speed);
        a.clipTimes = new float[4];
        a.clipTimes[0] = startTime >= 0 ? startTime : 0;
        a.currentAnimationClipDataWeights = new Vector4(1, 0, 0, 0);
    }
}
