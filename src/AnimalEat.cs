using UnityEngine;

/// <summary>
/// Eats where the animal stands for a few seconds. A farm animal then frees its eat place and
/// waits for its next meal.
/// </summary>
public class AnimalEat : BaseTask
{
    const float EAT_TIME = 4f;

    float m_time;

    public static AnimalEat Instance()
    {
        return new AnimalEat();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        m_time = EAT_TIME;
        ((WildAnimal)baseAgent).PlayEatAnim();
        Animal animal = baseAgent as Animal;
        Debug.Log(baseAgent.name + " eats" + (animal != null && animal.eatPlace != null ? " at " + animal.farm.name : ""));
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        m_time -= Time.deltaTime;
        return m_time > 0f ? TaskStatus.NOT_COMPLETED : TaskStatus.COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {
        Animal animal = baseAgent as Animal;
        if (animal != null)
        {
            animal.FreeEatPlace();
            animal.ResetEatTime();
        }
    }
}
