/*
 * Asset holding a hit's base damage and push-back force, read by DamageData on every access;
 * SetDamage changes the value for every DamageData using this asset.
 */
using UnityEngine;

public class DamageDataSO : ScriptableObject
{
    [SerializeField]
    float m_damage = 10f;
    [SerializeField]
    float m_pushBackForce = 0f;

    public float damage { get { return m_damage; } }
    public float pushBackForce { get { return m_pushBackForce; } }

    public void SetDamage(float damage)
    {
        m_damage = damage;
    }
}
