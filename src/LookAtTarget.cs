/*
 * Turns an agent toward m_lookAim, an aim set through the protected fields, and never finishes by
 * itself. Update does nothing until m_useLookAim is set. It then turns gradually until the facing
 * is close, snaps to the aim exactly, and sets m_lookAtTarget.
 */
using UnityEngine;

public class LookAtTarget : BaseTask
{
    protected bool m_useLookAim;
    protected Vector3 m_lookAim;
    protected bool m_stopLookAim = true;

    protected bool m_lookAtTarget;

    public static LookAtTarget Instance()
    {
        return new LookAtTarget();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        m_lookAtTarget = false;
        m_useLookAim = false;
        m_lookAim = baseAgent.forward;
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if (m_useLookAim)
        {
            if (Vector2.Dot(HandyFunctions.XYZtoXY(baseAgent.forward), HandyFunctions.XYZtoXY(m_lookAim)) < 0.97f)
                baseAgent.RotateTowardsAim(m_lookAim, 0.5f);
            // stop Look when complete aim if nedeed
            // 'm_stopLookAim' need WorkerAI, agent must built removed object before LookAtSpawnedObject
            else if(m_stopLookAim)
            {
                // Reached only when m_stopLookAim is true; otherwise aiming stays active and
                // m_lookAtTarget is never set.
                baseAgent.RotateToAim(m_lookAim);
                m_useLookAim = false;
                m_lookAtTarget = true;
            }
        }

        return TaskStatus.NOT_COMPLETED;
    }
}
