/*
 * A stand task that lasts a random 2 to 5 seconds: Enter runs the base stand setup and picks the
 * time, and Update counts it down by frame time, completing at zero.
 */
using UnityEngine;

/// <summary>
/// Stands still for a few seconds.
/// </summary>
public class AnimalStand : Stand
{
    float m_time;

    public static new AnimalStand Instance()
    {
        return new AnimalStand();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        base.Enter(baseAgent);
        m_time = Random.Range(2f, 5f);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        m_time -= Time.deltaTime;
        return m_time > 0f ? TaskStatus.NOT_COMPLETED : TaskStatus.COMPLETED;
    }
}
