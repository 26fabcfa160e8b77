using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns wild animals at random points around itself and keeps the living ones. On a farm it
/// gives the animals to the farm.
/// </summary>
public class WildAnimalSpawner : MonoBehaviour
{
    [SerializeField]
    WildAnimal m_animalPrefab;
    [SerializeField]
    int m_count = 3;
    [SerializeField]
    float m_radius = 7f;

    List<WildAnimal> m_animals = new List<WildAnimal>();
    MapCell m_cell;

    public MapCell cell { get { return m_cell; } }
    public List<WildAnimal> animals { get { return m_animals; } }

    void OnEnable()
    {
        m_cell = Map.instance.GetCell(transform.position);
    }

    void Start()
    {
        // The prefab's root is inactive, so each animal knows its spawner and its farm before its
        // OnEnable chooses the first schedule; the whole herd is on the farm before any is enabled.
        Farm farm = GetComponent<Farm>();
        for (int i = 0; i < m_count; i++)
        {
            WildAnimal animal = Instantiate(m_animalPrefab, GetRandomPoint(), Quaternion.identity);
            animal.name = m_animalPrefab.name + " " + (i + 1);
            animal.SetSpawner(this);
            if (farm != null)
                farm.AddAnimal((Animal)animal);
            m_animals.Add(animal);
        }
        foreach (WildAnimal animal in m_animals)
            animal.gameObject.SetActive(true);
    }

    public Vector3 GetRandomPoint()
    {
        Vector2 offset = Random.insideUnitCircle * m_radius;
        return transform.position + new Vector3(offset.x, 0f, offset.y);
    }

    public void RemoveAnimal(WildAnimal animal)
    {
        m_animals.Remove(animal);
    }
}
