/*
 * Each frame it gives back last frame's tags, then tags the untagged nodes of graph 0 within its
 * radius, so the tagged disc follows the object. Disabling it gives every tag back.
 */
using UnityEngine;
using Pathfinding;
using System.Collections.Generic;

/// <summary>
/// Tags the untagged nodes of the units graph around it, and gives them back their tag when it
/// moves on.
/// </summary>
public class TagChangerMono : MonoBehaviour
{
    [SerializeField]
    float m_radius = 2f;
    [SerializeField]
    uint m_tag = 4;

    List<GraphNode> m_taggedNodes = new List<GraphNode>();

    public float radius { get { return m_radius; } set { m_radius = value; } }

    void Update()
    {
        RestoreTags();
        GridGraph graph = AstarPath.active.graphs[0];
        // Samples a node-size grid over the square and keeps the points inside the circle; radius
        // 2 with node size 1 tests 25 points and tags at most 13.
        for (float x = -m_radius; x <= m_radius; x += graph.nodeSize)
        {
            for (float z = -m_radius; z <= m_radius; z += graph.nodeSize)
            {
                GraphNode node = graph.GetNode(transform.position + new Vector3(x, 0f, z));
                if (node != null && node.Tag == 0 && x * x + z * z <= m_radius * m_radius)
                {
                    node.Tag = m_tag;
                    m_taggedNodes.Add(node);
                }
            }
        }
    }

    void OnDisable()
    {
        RestoreTags();
    }

    void RestoreTags()
    {
        foreach (GraphNode node in m_taggedNodes)
            node.Tag = 0;
        m_taggedNodes.Clear();
    }
}
