using UnityEngine;

public class SunAndMoon : MonoBehaviour
{
    static SunAndMoon s_instance;

    [SerializeField]
    bool m_isDay = true;

    public static SunAndMoon instance { get { return s_instance; } }
    public bool isDay { get { return m_isDay; } }

    void OnEnable()
    {
        s_instance = this;
    }

    public void SetDay(bool isDay)
    {
        m_isDay = isDay;
    }
}
