/*
 * A scene singleton over the inspector's tree list, finding the trees near a point.
 */
using UnityEngine;
using System.Collections.Generic;

public class TreesGenerator : MonoBehaviour
{
    private static TreesGenerator m_instance;

    [SerializeField]
    List<Tree2> m_trees = new List<Tree2>();

    public static TreesGenerator instance => m_instance;

    void OnEnable()
    {
        m_instance = this;
    }

    public List<Tree2> GetTreesInRadius(Vector3 position, bool includeChopped, float radius)
    {
        // Distance counts height too, and results keep list order.
        return m_trees.FindAll(x => (includeChopped || !x.chopped) && Vector3.Distance(x.position, position) <= radius);
    }
}
