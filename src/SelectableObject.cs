/*
 * Stores whether the outline is shown and logs each change; nothing is drawn here.
 */
using UnityEngine;

public class SelectableObject : MonoBehaviour
{
    bool m_outlineShown;

    public bool outlineShown { get { return m_outlineShown; } }

    public void ShowOutline(bool flag)
    {
        m_outlineShown = flag;
        Debug.Log(name + (flag ? " shows its outline" : " hides its outline"));
    }
}
