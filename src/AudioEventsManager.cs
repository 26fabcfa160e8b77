using UnityEngine;

public class AudioEventsManager : MonoBehaviour
{
    static AudioEventsManager s_instance;

    [SerializeField]
    AudioSource m_worldSource;

    public static AudioEventsManager instance { get { return s_instance; } }

    void OnEnable()
    {
        s_instance = this;
    }

    public void PlaySFXInWorld(Vector3 position, SimpleAudioEvent sfx)
    {
        m_worldSource.transform.position = position;
        sfx.Play(m_worldSource);
    }
}
