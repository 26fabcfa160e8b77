/*
 * Drives one agent's animation on its GPU Instancer crowd instance. Init stores the prototype,
 * instance and agent, then starts the stand clip, and every play call looks its clip up by the
 * animation type's name. Update runs down the transition countdown that inTransition reads. For
 * the two attack types, Update also polls the clip time and calls the agent's matching end method
 * once per play. Run blending takes two steps: UpdateXYBlendValue stores a value and
 * SetAnimationWeights applies it.
 */
using UnityEngine;
using GPUInstancer.CrowdAnimations;

/// <summary>
/// Plays the agent's clips on its crowd instance and tells the agent when an attack clip ends.
/// </summary>
public class AgentAnimator : MonoBehaviour
{
    GPUICrowdPrototype m_prototype;
    GPUICrowdPrefab m_crowdInstance;
    BaseAgent m_agent;

    AgentAnimationType m_currentAnim = AgentAnimationType.STAND;
    AnimationClip m_currentClip;
    float m_transitionTimeLeft;
    float m_xyBlendValue;
    /// <summary>
    /// Set once the current attack's end has been reported; PlayAnim clears it so each new attack
    /// reports once.
    /// </summary>
    bool m_attackEnded;

    public AgentAnimationType currentAnim { get { return m_currentAnim; } }
    public bool inTransition { get { return m_transitionTimeLeft > 0f; } }

    public void Init(GPUICrowdManager manager, GPUICrowdPrototype prototype, GPUICrowdPrefab crowdInstance, BaseAgent agent)
    {
        m_prototype = prototype;
        m_crowdInstance = crowdInstance;
        m_agent = agent;
        // Init must run before other calls, since PlayAnim reads the prototype and the crowd
        // instance.
        PlayAnim(AgentAnimationType.STAND);
    }

    public void PlayAnim(AgentAnimationType animType, float startTime = -1, float speed = 1, float transitionTime = 0)
    {
        // Clip names must equal the enum member names, e.g. RUN finds the clip named "RUN".
        m_currentClip = m_prototype.clips.Find(x => x.name == animType.ToString());
        m_currentAnim = animType;
        // inTransition stays true until Update has subtracted this many seconds of frame time;
        // with the default 0 it is false at once.
        m_transitionTimeLeft = transitionTime;
        m_attackEnded = false;
        GPUICrowdAPI.StartAnimation(m_crowdInstance, m_currentClip, startTime, speed, transitionTime);
    }

    public void PlayRunAnim(float speedMul)
    {
        PlayAnim(AgentAnimationType.RUN, -1f, speedMul, 0.1f);
    }

    public void PlayWalkAnim(float speedMul)
    {
        PlayAnim(AgentAnimationType.WALK, -1f, speedMul, 0.1f);
    }

    /// <summary>
    /// Keeps the run blend; true when it changed enough to set the weights again.
    /// </summary>
    public bool UpdateXYBlendValue(float value)
    {
        // Changes under 0.01 keep the old value, e.g. going from 0.500 to 0.505 returns false, so
        // small jitter does not reassign weights.
        if (Mathf.Abs(value - m_xyBlendValue) < 0.01f)
            return false;

        m_xyBlendValue = value;
        return true;
    }

    /// <summary>
    /// Blends the current clip with the stand clip by the run blend value.
    /// </summary>
    public void SetAnimationWeights()
    {
        GPUICrowdAnimator crowdAnimator = m_crowdInstance.crowdAnimator;
        if (m_currentAnim == AgentAnimationType.STAND)
        {
            crowdAnimator.currentAnimationClipDataWeights = new Vector4(1f, 0f, 0f, 0f);
            return;
        }

        // Slot 1 gets the stand clip started at the current time, and the stored value splits
        // weight between slot 0 (current clip) and slot 1, e.g. 0.75 gives 75% current clip and
        // 25% stand.
        crowdAnimator.currentAnimationClipData[1] = new GPUIAnimationClipData(m_prototype.clips.Find(x => x.name == AgentAnimationType.STAND.ToString()), Time.time, 1f);
        crowdAnimator.currentAnimationClipDataWeights = new Vector4(m_xyBlendValue, 1f - m_xyBlendValue, 0f, 0f);
    }

    void Update()
    {
        if (m_transitionTimeLeft > 0f)
            m_transitionTimeLeft -= Time.deltaTime;

        bool attack = m_currentAnim == AgentAnimationType.MELEE_ATTACK || m_currentAnim == AgentAnimationType.RANGED_ATTACK;
        // Waits until the attack clip has played its full length; the flag stops a second report
        // while the clip time stays past the end.
        if (!attack || m_attackEnded || GPUICrowdAPI.GetAnimationTime(m_crowdInstance, m_currentClip) < m_currentClip.length)
            return;

        m_attackEnded = true;
        if (m_currentAnim == AgentAnimationType.MELEE_ATTACK)
            m_agent.EndMeleeAttack();
        else
            m_agent.EndRangedAttack();
    }
}
