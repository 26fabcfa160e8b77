using UnityEngine;

/// <summary>
/// A trough of a farm where one animal eats at a time.
/// </summary>
public class FarmEatPlace : MonoBehaviour
{
    bool m_isFree = true;

    public bool isFree { get { return m_isFree; } set { m_isFree = value; } }
    public Vector3 position { get { return transform.position; } }
}
