/*
 * Plays a given source, if any, and logs the event's name.
 */
using UnityEngine;

public class SimpleAudioEvent : ScriptableObject
{
    public void Play(AudioSource source)
    {
        if (source != null)
            source.Play();
        Debug.Log("Sound: " + name);
    }
}
