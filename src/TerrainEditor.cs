using UnityEngine;

public class TerrainEditor : MonoBehaviour
{
    static TerrainEditor s_instance;

    [SerializeField]
    Terrain m_terrain;

    public static TerrainEditor instance { get { return s_instance; } }
    public Terrain terrain { get { return m_terrain; } }

    void OnEnable()
    {
        s_instance = this;
    }
}
