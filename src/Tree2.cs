using UnityEngine;

/// <summary>
/// One tree of the forest; once chopped it lies where it fell.
/// </summary>
[System.Serializable]
public class Tree2
{
    [SerializeField]
    Vector3 m_position;

    bool m_chopped;

    public Tree2(Vector3 position)
    {
        m_position = position;
    }

    public Vector3 position { get { return m_position; } }
    public bool chopped { get { return m_chopped; } }

    public void Chop(Vector3 direction, bool fall)
    {
        if (m_chopped)
            return;

        m_chopped = true;
        if (fall)
            Debug.Log("Tree at " + m_position + " falls toward " + direction);
    }
}
