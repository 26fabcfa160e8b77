/*
 * Catapult projectile that, while in flight, keeps its last two tracked positions and, on its
 * first collision, deals one round of damage. A hit on the building collision layer damages the
 * parent building, and every orc-faction agent within the catapult's damage radius takes damage
 * scaled by distance. It then plays a sound and an effect, enables the trail destroyer, destroys
 * itself and fells trees around the tracked position. SetCatapult must be called before any
 * collision, because the hit reads the catapult's damage radius.
 */
using UnityEngine;

public class CatapultaShell : Shell
{
    [Space(10), SerializeField] SimpleAudioEvent m_hitSFX = null;
    [SerializeField] TrailDestroyer m_trailDestroyer = null;

    Catapult m_catapult;

    bool m_doDamage;

    protected override void Update()
    {
        base.Update();

        if (!m_doDamage)
        {
            Vector3 bodyPos = transform.position;
            // Positions advance only after the shell moves more than 0.1 units, so prevPos - pos
            // keeps a usable heading for the hit effect even if the final frames barely moved.
            if (Vector3.Distance(bodyPos, pos) > 0.1f)
            {
                prevPos = pos;
                pos = bodyPos;
            }
        }
    }
    void OnCollisionEnter(Collision collider)
    {
        // The flag makes later contacts before destruction return early, and it also freezes the
        // position tracking in Update.
        if (m_doDamage)
            return;
        m_doDamage = true;

        DamageData damageData = new DamageData(m_catapult, m_damageDataSO);

        float damageRadius = m_catapult.damageRadius;

        if (collider.gameObject.layer == Consts.LAYER_BUILDINGS_COLLISIONS_INT)
        {
            BaseBuilding building = collider.gameObject.GetComponentInParent<BaseBuilding>();
            if (building != null)
                building.TakeDamage(damageData);
        }

        Vector3 explosionPos = transform.position;
        foreach (Agent enemyAgent in Game.instance.GetAgentsInRadius2(explosionPos, damageRadius, Factions.ORCS, true, true))
        {
            Vector3 agentPos = enemyAgent.position;

            // The push direction starts at the shell's last tracked position, is flattened and
            // normalized, and then gets y = 1, which lifts it at 45 degrees.
            Vector3 direction = agentPos - this.pos;

            float distance = Vector3.Distance(agentPos, explosionPos);

            direction.y = 0;

            direction.Normalize();

            direction.y = 1;

            damageData.SetPosition(explosionPos);
            damageData.SetDamageDirrection(direction);
            // Damage falls off linearly with distance from the impact point: with radius 4, an agent
            // 1 unit away takes 0.75 of full damage and one at the edge takes about 0.
            damageData.SetDamageModifier(1 - distance / damageRadius);

            enemyAgent.TakeDamage(damageData);
        }

        AudioEventsManager.instance.PlaySFXInWorld(transform.position, m_hitSFX);

        FXManager.instance.CreateFX(FX_TYPE.CATAPULT_HIT, transform.position).transform.forward = prevPos - pos;

        m_trailDestroyer.enabled = true;

        // Destroy takes effect at the end of the frame, so the tree felling below still runs on
        // this object.
        Destroy(gameObject);

        DestroyTrees(pos, m_catapult.damageRadius);
    }
    public void SetCatapult(Catapult catapult)
    {
        m_catapult = catapult;
    }
}
