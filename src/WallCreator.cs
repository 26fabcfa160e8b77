/*
 * Holds the neighbours set in the inspector, which PathToPlayerArea walks as map cells.
 */
using UnityEngine;
using System.Collections.Generic;

public class WallCreator : MonoBehaviour
{
    [SerializeField]
    protected List<WallCreator> m_neighbors = new List<WallCreator>();

    public List<WallCreator> neighbors { get { return m_neighbors; } }
}
