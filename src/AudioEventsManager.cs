/*
 * Plays sound events at world positions through one audio source; the last manager enabled becomes
 * the static instance, and each call moves the source before playing.
 */
using UnityEngine;

public class AudioEventsManager : MonoBehaviour
{
    private static AudioEventsManager m_instance;

    [SerializeField]
    AudioSource m_worldSource;

    public static AudioEventsManager instance => m_instance;

    void OnEnable()
    {
        m_instance = this;
    }

    public void PlaySFXInWorld(Vector3 position, SimpleAudioEvent sfx)
    {
        m_worldSource.transform.position = position;
        sfx.Play(m_worldSource);
    }
}
