/*
 * Launched with one impulse, it turns each frame to face its velocity and is destroyed after its
 * lifetime. On its first collision it damages what it hit, unless that is dead or on the owner's
 * side.
 */
using UnityEngine;

/// <summary>
/// A shot that flies under its rigidbody and hurts what it hits first.
/// </summary>
public class Projectile : MonoBehaviour
{
    [SerializeField]
    protected DamageDataSO m_damageDataSO;
    [SerializeField]
    float m_lifeTime = 6f;

    protected Agent m_owner;
    Rigidbody m_rigidbody;
    float m_time;
    bool m_hit;

    public void Launch(Agent owner, Vector3 impulse)
    {
        m_owner = owner;
        // The rigidbody is fetched only here, so Update leaves the facing alone until Launch runs.
        m_rigidbody = GetComponent<Rigidbody>();
        m_rigidbody.AddForce(impulse, ForceMode.Impulse);
    }

    protected virtual void Update()
    {
        m_time += Time.deltaTime;
        if (m_rigidbody != null && m_rigidbody.velocity.magnitude > 0.1f)
            transform.forward = m_rigidbody.velocity.normalized;
        if (m_time > m_lifeTime)
            Destroy(gameObject);
    }

    void OnCollisionEnter(Collision collision)
    {
        AliveObject target = collision.gameObject.GetComponentInParent<AliveObject>();
        // Touching its own owner is ignored entirely, so the shot is not spent while leaving the
        // owner's colliders.
        if (m_hit || (target != null && target == m_owner))
            return;

        m_hit = true;
        // Agents share a side when their factions match; a building counts as own side only for a
        // player shot not aimed at that building.
        bool ownSide = target is Agent ? ((Agent)target).faction == m_owner.faction : target is BaseBuilding && m_owner.faction == Factions.PLAYER && target != m_owner.enemy;
        if (target != null && !target.dead && !ownSide)
        {
            Debug.Log(name + " of " + m_owner.name + " hits " + target.name);
            if (target is WildAnimal && m_owner is WorkerAgent)
            {
                target.AddCondition(Conditions.ANIMAL_DONT_DESTROY_AGENT);
                m_owner.SetEnemy(target);
                m_owner.AddCondition(Conditions.HUNTER_NEED_GO_TO_SHOT_ANIMAL);
            }
            target.TakeDamage(new DamageData(m_owner, m_damageDataSO));
        }
        Destroy(gameObject);
    }
}
