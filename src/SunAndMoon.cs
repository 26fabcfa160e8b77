/*
 * A scene singleton holding whether it is day; the flag starts from the inspector and changes only
 * through SetDay.
 */
using UnityEngine;

public class SunAndMoon : MonoBehaviour
{
    private static SunAndMoon m_instance;

    [SerializeField]
    bool m_isDay = true;

    public static SunAndMoon instance => m_instance;
    public bool isDay { get { return m_isDay; } }

    void OnEnable()
    {
        m_instance = this;
    }

    public void SetDay(bool isDay)
    {
        m_isDay = isDay;
    }
}
