/*
 * Makes the catapult and its shell: the shell prefab carries the damage and hit sound, and the
 * catapult is a ranged agent that throws the shell as its arrow prefab. Its attack is timed by a
 * Unity animator event rather than GPU crowd animation.
 */
using UnityEngine;

/// <summary>
/// The town's catapult beside the castle, and the shell it throws.
/// </summary>
public partial class Scene
{
    public Catapult catapult;

    public void BuildCatapult()
    {
        GameObject shell = GameObject.CreatePrefab("Shell");
        shell.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        shell.AddComponent<Rigidbody>();
        GameObject trail = new GameObject("Trail");
        trail.transform.SetParent(shell.transform);
        TrailDestroyer trailDestroyer = trail.AddComponent<TrailDestroyer>();
        trailDestroyer.enabled = false;
        SimpleAudioEvent hitSound = ScriptableObject.CreateInstance<SimpleAudioEvent>();
        hitSound.name = "Shell hit";
        Add<CatapultaShell>(shell, "m_damageDataSO", Damage(30f, 150f), "m_hitSFX", hitSound, "m_trailDestroyer", trailDestroyer);

        // With an arrow speed of 9, a throw at the full 42 attack radius stays in flight about 4.7
        // seconds.
        GameObject prefab = AgentPrefab<Catapult>("Catapult", PrototypeType.PEON, "m_useGPUI", false, "m_agentType", AgentType.CATAPULT,
            "m_combatType", AgentCombatType.RANGED_COMBAT, "m_agroRadius", 45f, "m_attackRadius", 42f, "m_attackTime", 6f, "m_arrowPrefab", shell, "m_arrowSpeed", 9f);
        Animator animator = prefab.AddComponent<Animator>();
        // The event at 1.5 into the attack calls EndRangedAttack, which launches the shell.
        animator.AddEvent("attack", 1.5f, "EndRangedAttack");
        Set(prefab.GetComponent<Catapult>(), "m_unityAnimator", animator);

        // Placed directly, not through Make, so it is never in the inactive queue.
        catapult = Object.Instantiate(prefab, new Vector3(-7f, 0f, 7f), Quaternion.identity).GetComponent<Catapult>();
        catapult.name = "Catapult";
    }
}
