using UnityEngine;

/// <summary>
/// Takes a free eat place of the farm and walks to it; fails when none is left.
/// </summary>
public class AnimalGoToEatPlace : AnimalWalk
{
    public static new AnimalGoToEatPlace Instance()
    {
        return new AnimalGoToEatPlace();
    }

    protected override Vector3 ChooseTarget(WildAnimal animal)
    {
        Animal farmAnimal = (Animal)animal;
        farmAnimal.SetEatPlace(farmAnimal.farm.GetFreeEatPlace());
        return farmAnimal.eatPlace != null ? farmAnimal.eatPlace.position : animal.position;
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if (((Animal)baseAgent).eatPlace == null)
            return TaskStatus.FAILED;

        return base.Update(baseAgent);
    }

    public override void OnFailed(BaseAgent baseAgent)
    {
        // ANIMAL_CAN_EAT was left from outside the farm or the last place was taken; the next
        // think sets it again when a place is free.
        baseAgent.RemoveCondition(Conditions.ANIMAL_CAN_EAT);
    }
}
