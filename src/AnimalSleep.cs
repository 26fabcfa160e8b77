/*
 * Sleep task for a wild animal. Enter decides once, from canSleep and the time of day, whether it
 * sleeps, and if so starts the go-to-sleep clip. Update completes at once when the animal is not
 * sleeping, and also completes at daybreak. Otherwise it counts down one second before switching
 * to the sleep clip, and returns NOT_COMPLETED for as long as night lasts.
 */
using UnityEngine;

/// <summary>
/// At night an animal that can sleep lies down and sleeps until day; otherwise it completes at once.
/// </summary>
public class AnimalSleep : BaseTask
{
    const float GO_TO_SLEEP_TIME = 1f;

    bool m_sleeping;
    float m_time;

    public static AnimalSleep Instance()
    {
        return new AnimalSleep();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        WildAnimal animal = (WildAnimal)baseAgent;
        m_sleeping = animal.canSleep && !SunAndMoon.instance.isDay;
        m_time = GO_TO_SLEEP_TIME;
        if (m_sleeping)
            animal.PlayGoToSleepAnim();
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if (!m_sleeping)
            return TaskStatus.COMPLETED;

        if (SunAndMoon.instance.isDay)
        {
            Debug.Log(baseAgent.name + " wakes up");
            return TaskStatus.COMPLETED;
        }

        if (m_time > 0f)
        {
            m_time -= Time.deltaTime;
            // Runs only on the frame the timer crosses zero, because the outer check then fails.
            if (m_time <= 0f)
            {
                ((WildAnimal)baseAgent).PlaySleepAnim();
                Debug.Log(baseAgent.name + " sleeps");
            }
        }
        return TaskStatus.NOT_COMPLETED;
    }
}
