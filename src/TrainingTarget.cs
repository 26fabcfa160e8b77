/*
 * Hit target whose TakeDamage replaces the base handling without calling it and only plays the
 * damage sound.
 */
using UnityEngine;

public class TrainingTarget : AliveObject
{
    [SerializeField]
    protected AudioSource m_audioSource;
    [SerializeField]
    protected SimpleAudioEvent m_takeDamageSound = null;

    public override void TakeDamage(DamageData damageData)
    {
        m_takeDamageSound.Play(m_audioSource);
    }
}
