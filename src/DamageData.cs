/*
 * Describes one hit: either a fixed amount or a DamageDataSO's values, scaled by a modifier, plus
 * a direction and position the receiver can read.
 */
using UnityEngine;

public class DamageData
{
    DamageDataSO m_damageDataSO;
    float m_damage;
    float m_modifier = 1f;
    Vector3 m_direction;
    Vector3 m_position;

    public DamageData(AliveObject attacker, DamageDataSO damageDataSO)
    {
        m_damageDataSO = damageDataSO;
    }

    public DamageData(float damage)
    {
        m_damage = damage;
    }

    /// <summary>
    /// The asset's damage takes precedence over the fixed amount; asset damage 10 with modifier 1.5
    /// gives 15.
    /// </summary>
    public float damage { get { return (m_damageDataSO != null ? m_damageDataSO.damage : m_damage) * m_modifier; } }
    /// <summary>
    /// Fixed-amount damage never pushes back.
    /// </summary>
    public float pushBackForce { get { return m_damageDataSO != null ? m_damageDataSO.pushBackForce * m_modifier : 0f; } }
    public Vector3 direction { get { return m_direction; } }
    public Vector3 position { get { return m_position; } }

    public void SetDamageDirrection(Vector3 direction)
    {
        m_direction = direction;
    }

    public void SetDamageModifier(float modifier)
    {
        // Negative modifiers become 0, so the modifier never makes damage or push-back negative.
        m_modifier = Mathf.Max(modifier, 0f);
    }

    public void SetPosition(Vector3 position)
    {
        m_position = position;
    }
}
