/*
 * Forwards the animator's near-wall end event to the SiegeLadderBase found among the parents on
 * enable.
 */
using UnityEngine;

public class SiegeLadderBaseAnimatorEvents : MonoBehaviour
{
    SiegeLadderBase m_siegeLadderBase;

    void OnEnable()
    {
        m_siegeLadderBase = GetComponentInParent<SiegeLadderBase>();
    }

    public void NearWallAnimationEnded()
    {
        m_siegeLadderBase.NearWallAnimationEnded();
    }
}
