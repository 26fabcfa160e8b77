/*
 * Adds wildlife after the town is enabled: a deer spawner on the cell centred at (-24, 0, 24) and
 * a farm building whose own object also spawns sheep. Both animal prefabs share one ragdoll prefab
 * and get the same movement and collider setup from AnimalPrefab.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;

public partial class Scene
{
    public WildAnimalSpawner forestSpawner;
    public Farm farm;

    /// <summary>
    /// Deer in a forest cell north-west of the town, and a farm with sheep east of it.
    /// </summary>
    public void BuildAnimals()
    {
        GameObject ragdoll = GameObject.CreatePrefab("Animal ragdoll");
        ragdoll.AddComponent<Rigidbody>();
        ragdoll.AddComponent<Ragdoll>();

        // Deer may sleep and sheep may not; apart from type, this flag is the only difference
        // between the two prefabs.
        WildAnimal deer = AnimalPrefab<WildAnimal>("Deer", AnimalType.DEER, true, ragdoll);
        forestSpawner = Add<WildAnimalSpawner>(Make("Forest spawner", new Vector3(-24f, 0f, 24f)), "m_animalPrefab", deer);

        farm = Building<Farm>("Farm", BuildingType.FARM, new Vector3(22f, 0f, -6f), new Vector3(2f, 2f, 2f), 100f);
        List<FarmEatPlace> places = new List<FarmEatPlace>();
        // Two eat places 2 units either side of the farm's centre and 1.5 units in front of it.
        foreach (float x in new[] { -2f, 2f })
            places.Add(Add<FarmEatPlace>(Make("Farm eat place", farm.transform.TransformPoint(new Vector3(x, 0f, 1.5f)), farm.transform)));
        Set(farm, "m_eatPlaces", places);
        Sheep sheep = AnimalPrefab<Sheep>("Sheep", AnimalType.SHEEP, false, ragdoll);
        // The sheep spawner sits on the farm's own object, with a radius of 5.
        Add<WildAnimalSpawner>(farm.gameObject, "m_animalPrefab", sheep, "m_radius", 5f);
    }

    /// <summary>
    /// The root is inactive, so a spawner can set up each clone before it is enabled.
    /// </summary>
    static T AnimalPrefab<T>(string name, AnimalType type, bool canSleep, GameObject ragdoll) where T : WildAnimal
    {
        GameObject prefab = GameObject.CreatePrefab(name);
        prefab.SetActive(false);
        prefab.AddComponent<NavAI>().maxSpeed = 1.5f;
        // Mask 1 keeps animals on the first grid graph.
        prefab.AddComponent<Seeker>().graphMask = 1;
        prefab.AddComponent<RVOController>();
        prefab.AddComponent<AgentAnimator>();
        CapsuleCollider collider = prefab.AddComponent<CapsuleCollider>();
        // The 0.7 centre is half the 1.4 height, so the capsule's base is at the pivot.
        collider.center = new Vector3(0f, 0.7f, 0f);
        collider.size = new Vector3(1f, 1.4f, 1f);
        return Add<T>(prefab, "m_prototypeType", PrototypeType.ANIMAL, "m_animalType", type, "m_canSleep", canSleep, "m_ragdollPrefab", ragdoll);
    }
}
