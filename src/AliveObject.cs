/*
 * Base for damageable objects: it tracks health, death and a set of conditions, and finds the
 * nearest pathfinding node to its position. Health is filled from the maximum only on the first
 * OnEnable, so re-enabling keeps damage taken. TakeDamage subtracts damage and calls
 * OnHealthChanged, which calls Die when health reaches zero or below. Die sets the dead flag and
 * adds the DEAD condition, and after that TakeDamage ignores further hits.
 */
using UnityEngine;
using Pathfinding;
using System.Collections.Generic;

public class AliveObject : MonoBehaviour
{
    [SerializeField]
    protected float m_maxHealth = 100f;
    [SerializeField]
    protected float m_deadTime = 5f;
    [SerializeField]
    protected float m_radius = 0.5f;
    [SerializeField]
    protected SimpleAudioEvent m_onSelectedSFX;

    /// <summary>
    /// A set, so adding a condition twice changes nothing and removing an absent one does nothing.
    /// </summary>
    protected HashSet<Conditions> m_conditions = new HashSet<Conditions>();
    protected float m_health;
    protected DamageData m_lastDamageData;
    protected bool m_needHealthbar = true;
    protected bool m_selected;
    bool m_healthInited;
    bool m_dead;

    public virtual void OnEnable()
    {
        if (!m_healthInited)
        {
            m_healthInited = true;
            m_health = m_maxHealth;
        }
    }

    protected virtual void Update()
    {
    }

    public virtual void TakeDamage(DamageData damageData)
    {
        if (m_dead)
            return;

        m_lastDamageData = damageData;
        // E.g. 100 health minus 30 damage leaves 70; nothing clamps here.
        m_health -= damageData.damage;
        OnHealthChanged();
    }

    protected void OnHealthChanged()
    {
        // The dead check keeps Die from running twice for callers other than TakeDamage.
        if (m_health <= 0f && !m_dead)
            Die();
    }

    protected virtual void Die()
    {
        // Clamps overkill, e.g. -20, to 0.
        m_health = 0f;
        m_dead = true;
        AddCondition(Conditions.DEAD);
    }

    public void AddCondition(Conditions condition)
    {
        m_conditions.Add(condition);
    }

    public void RemoveCondition(Conditions condition)
    {
        m_conditions.Remove(condition);
    }

    public bool HaveCondition(Conditions condition)
    {
        return m_conditions.Contains(condition);
    }

    protected void OnSelected()
    {
        m_selected = true;
    }

    protected void OnDeselected()
    {
        m_selected = false;
    }

    protected virtual void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(position, radius);
    }

    public bool dead { get { return m_dead; } }
    public bool selected { get { return m_selected; } }
    public float health { get { return m_health; } }
    public float maxHealth { get { return m_maxHealth; } }
    public float deadTime { get { return m_deadTime; } }
    protected bool fullHealth { get { return m_health >= m_maxHealth; } }

    public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    public Vector3 forward { get { return transform.forward; } }

    public virtual float radius { get { return m_radius; } }
    public virtual Vector3 speed { get { return Vector3.zero; } }

    public virtual GraphNode unitsGraphNode { get { return GetNearestNode(GameGraphType.GROUND); } }
    public virtual GraphNode terrainGraphNode { get { return GetNearestNode(GameGraphType.TERRAIN_GRAPH); } }

    GraphNode GetNearestNode(GameGraphType graphType)
    {
        NNConstraint constraint = NNConstraint.Default;
        // graphMask is a bit mask over graph indices: 1 selects graph 0 and 4 selects graph 2.
        constraint.graphMask = graphType == GameGraphType.GROUND ? 1 : 4;
        // Queries the active AstarPath from the current position on every call; nothing is cached.
        return AstarPath.active.GetNearest(position, constraint).node;
    }
}
