/*
 * Builds the fighting units from one shared prefab recipe: AgentPrefab adds the movement,
 * animation, collider, ragdoll and selection parts every unit needs, then applies the caller's
 * field pairs. BuildCombat makes the arrow, the orc and archer prefabs, and posts one archer on
 * each side of the walls; SpawnOrcs places orcs later from the stored prefab.
 */
using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;

/// <summary>
/// The soldiers: the orcs that come at night and an archer on each side of the town's walls.
/// </summary>
public partial class Scene
{
    public GameObject orcPrefab;
    public GameObject archerPrefab;

    /// <summary>
    /// Each call makes a new data object, so no two prefabs share one.
    /// </summary>
    public static DamageDataSO Damage(float damage, float pushBackForce = 0f)
    {
        DamageDataSO data = ScriptableObject.CreateInstance<DamageDataSO>();
        Set(data, "m_damage", damage, "m_pushBackForce", pushBackForce);
        return data;
    }

    /// <summary>
    /// A unit prefab with the components every agent needs and the given serialized fields.
    /// </summary>
    public static GameObject AgentPrefab<T>(string name, PrototypeType prototype, params object[] fields) where T : BaseAgent
    {
        GameObject prefab = GameObject.CreatePrefab(name);
        prefab.AddComponent<NavAI>().radius = 0.4f;
        // Mask 1 puts units on the first grid graph.
        Add<Seeker>(prefab, "graphMask", 1);
        prefab.AddComponent<RVOController>();
        prefab.AddComponent<AgentAnimator>();
        CapsuleCollider collider = prefab.AddComponent<CapsuleCollider>();
        collider.size = new Vector3(0.8f, 1.8f, 0.8f);
        collider.center = new Vector3(0f, 0.9f, 0f);

        GameObject ragdoll = GameObject.CreatePrefab(name + " ragdoll");
        ragdoll.AddComponent<Rigidbody>();
        ragdoll.AddComponent<Ragdoll>();

        Child(prefab, "agent_selection", Vector3.zero).SetActive(false);
        Child(prefab, "audio_source", Vector3.zero).AddComponent<AudioSource>();
        SimpleAudioEvent selectedSound = ScriptableObject.CreateInstance<SimpleAudioEvent>();
        selectedSound.name = name + " selected";

        // Common fields are set first and the caller's after, so a caller's pair for the same name
        // wins.
        Add<T>(prefab, "m_prototypeType", prototype, "m_ragdollPrefab", ragdoll, "m_onSelectedSFX", selectedSound);
        Set(prefab.GetComponent<T>(), fields);
        return prefab;
    }

    public void BuildCombat()
    {
        GameObject arrow = GameObject.CreatePrefab("Arrow");
        arrow.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        arrow.AddComponent<Rigidbody>();
        Add<Projectile>(arrow, "m_damageDataSO", Damage(12f));

        orcPrefab = AgentPrefab<Agent>("Orc", PrototypeType.ORC, "m_agentType", AgentType.SPEARMAN, "m_faction", Factions.ORCS,
            "m_maxHealth", 60f, "m_moveSpeed", 2.5f, "m_damageDataSO", Damage(15f));
        // The archer sets no faction, so it keeps Agent's default of PLAYER, and no arrow speed,
        // so it shoots at 15.
        archerPrefab = AgentPrefab<Agent>("Archer", PrototypeType.ARCHER, "m_agentType", AgentType.ARCHER, "m_combatType", AgentCombatType.RANGED_COMBAT,
            "m_agroRadius", 18f, "m_attackRadius", 16f, "m_attackTime", 2f, "m_arrowPrefab", arrow);

        for (int i = 0; i < 4; i++)
        {
            // Each side holds nine places, so i * 9 + 4 is the middle place of the middle wall:
            // indexes 4, 13, 22 and 31 for the +z, -z, +x and -x sides.
            CharacterWallPosition post = wallPositions[i * 9 + 4];
            Agent archer = Object.Instantiate(archerPrefab, post.position, post.building.transform.rotation).GetComponent<Agent>();
            archer.name = "Archer " + (i + 1);
            // The post is set on the clone after Instantiate, not on the prefab.
            Set(archer, "m_finalTargetWallPosition", post);
        }
    }

    public void SpawnOrcs(int count, Vector3 position)
    {
        for (int i = 0; i < count; i++)
        {
            // Orcs stand 1.5 apart in a row along x, facing +z; for count 4 the offsets are -3,
            // -1.5, 0 and 1.5. Names restart at Orc 1 on every call.
            Agent orc = Object.Instantiate(orcPrefab, position + new Vector3(i * 1.5f - count * 0.75f, 0f, 0f), Quaternion.LookRotation(Vector3.forward)).GetComponent<Agent>();
            orc.name = "Orc " + (i + 1);
        }
    }
}
