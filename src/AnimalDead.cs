using UnityEngine;

/// <summary>
/// A dead animal gives up its eat place; a hunter's kill (ANIMAL_DONT_DESTROY_AGENT) is not
/// destroyed until the hunter leaves it.
/// </summary>
public class AnimalDead : Dead
{
    public static new AnimalDead Instance()
    {
        return new AnimalDead();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        Debug.Log(baseAgent.name + " dies");
        Animal animal = baseAgent as Animal;
        if (animal != null)
            animal.FreeEatPlace();
        base.Enter(baseAgent);
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if (baseAgent.HaveCondition(Conditions.ANIMAL_DONT_DESTROY_AGENT))
            return TaskStatus.NOT_COMPLETED;

        return base.Update(baseAgent);
    }
}
