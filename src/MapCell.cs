using UnityEngine;

/// <summary>
/// A square of the map, centred on its transform.
/// </summary>
public class MapCell : WallCreator
{
    [SerializeField]
    float m_size = 16f;
    [SerializeField]
    bool m_blocked;

    public Vector3 position { get { return transform.position; } }
    public Vector3 massCenter { get { return transform.position; } }
    public bool blocked { get { return m_blocked; } }

    public bool Contains(Vector3 point)
    {
        Vector3 delta = point - position;
        return Mathf.Abs(delta.x) <= m_size / 2f && Mathf.Abs(delta.z) <= m_size / 2f;
    }
}
