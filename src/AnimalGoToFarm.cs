using UnityEngine;

/// <summary>
/// Walks a farm animal to its farm.
/// </summary>
public class AnimalGoToFarm : AnimalWalk
{
    public static new AnimalGoToFarm Instance()
    {
        return new AnimalGoToFarm();
    }

    protected override Vector3 ChooseTarget(WildAnimal animal)
    {
        Farm farm = ((Animal)animal).farm;
        Debug.Log(animal.name + " walks to " + farm.name);
        return farm.position;
    }
}
