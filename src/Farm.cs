using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pen whose animals walk in and eat at its eat places, one animal a place.
/// </summary>
public class Farm : BaseBuilding
{
    [SerializeField]
    List<FarmEatPlace> m_eatPlaces = new List<FarmEatPlace>();

    List<Animal> m_animals = new List<Animal>();
    bool m_allAnimalsInside;

    public bool allAnimalsInside { get { return m_allAnimalsInside; } }

    public void AddAnimal(Animal animal)
    {
        m_animals.Add(animal);
        animal.SetFarm(this);
    }

    public void CheckIfAllAnimalsInsideFarm()
    {
        int inside = m_animals.FindAll(x => x.HaveCondition(Conditions.ANIMAL_INSIDE_FARM)).Count;
        m_allAnimalsInside = inside == m_animals.Count;
        Debug.Log(name + ": " + inside + " of " + m_animals.Count + " animals inside");
    }

    public FarmEatPlace GetFreeEatPlace()
    {
        return m_eatPlaces.Find(x => x.isFree);
    }
}
