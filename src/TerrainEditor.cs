/*
 * A scene singleton giving access to the terrain set in the inspector; the last enabled one wins.
 */
using UnityEngine;

public class TerrainEditor : MonoBehaviour
{
    private static TerrainEditor m_instance;

    [SerializeField]
    Terrain m_terrain;

    public static TerrainEditor instance => m_instance;
    public Terrain terrain { get { return m_terrain; } }

    void OnEnable()
    {
        m_instance = this;
    }
}
