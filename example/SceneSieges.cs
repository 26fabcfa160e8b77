/*
 * Builds the siege side: a small grove of trees, the three siege engine prefabs that BuildWaves
 * turns into enemy types, and an unbuilt ram with a price. SiegePrefab gives every engine the same
 * movement, helper places, wheels and breakable part, then adds either the ram's animator and
 * slope points or, for ladder and tower, an animated model, walkable colliders, a graph updater
 * prefab, a disabled node link and a bottom and top place joined to each other.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;

/// <summary>
/// The orcs' siege engines: a ladder and a tower that put a walkway over a wall, and a ram. Their
/// helpers push from places around them.
/// </summary>
public partial class Scene
{
    public GameObject ladderPrefab;
    public GameObject towerPrefab;
    public GameObject ramPrefab;
    public NotBuildedSiege unbuiltRam;

    public void BuildSieges()
    {
        GameObject trees = Make("Trees", Vector3.zero);
        List<Tree2> forest = new List<Tree2>();
        // Twelve trees on a 4 by 3 grid, 4 apart: x from -30 to -18 and z from -30 to -22.
        for (int i = 0; i < 12; i++)
            forest.Add(new Tree2(new Vector3(-30f + i % 4 * 4f, 0f, -30f + i / 4 * 4f)));
        Add<TreesGenerator>(trees, "m_trees", forest);

        ladderPrefab = SiegePrefab<SiegeLadder>("Ladder", AgentType.LADDER, 2, 250f);
        towerPrefab = SiegePrefab<SiegeTower>("Siege tower", AgentType.SIEGE_TOWER, 4, 300f);
        ramPrefab = SiegePrefab<Ram>("Ram", AgentType.RAM, 4, 250f);
        // The siege prefabs go in first, so enemyPrefabs ends up ladder, tower, ram, then the two
        // orcs BuildWaves adds.
        enemyPrefabs.AddRange(new[] { ladderPrefab, towerPrefab, ramPrefab });

        // Made through Make, so it stays inactive until the final Activate in Build.
        GameObject unbuilt = Make("Unbuilt ram", new Vector3(-8f, 0f, -1f));
        Add<PriceHolder>(unbuilt, "m_price", new PriceData { gold = 40f, wood = 20f, stone = 5f });
        unbuilt.AddComponent<SelectableObject>();
        unbuiltRam = Add<NotBuildedSiege>(unbuilt, "m_type", SiegeType.RAM);
    }

    /// <summary>
    /// Not queued in inactive; the child follows its parent's active state.
    /// </summary>
    static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.localPosition = localPosition;
        return child;
    }

    /// <summary>
    /// A siege engine: places for its helpers around it, a model with its animator, parts that fly
    /// off when it breaks, and for ladders and towers the walkway that joins the wall.
    /// </summary>
    static GameObject SiegePrefab<T>(string name, AgentType type, int places, float health) where T : SiegeBase
    {
        GameObject prefab = GameObject.CreatePrefab(name);
        prefab.AddComponent<NavAI>().radius = 1f;
        // Mask 4 puts siege engines on the third grid graph, apart from the units on the first.
        Add<Seeker>(prefab, "graphMask", 4);
        prefab.AddComponent<RVOController>();
        prefab.AddComponent<CapsuleCollider>().size = new Vector3(2f, 2f, 2f);

        List<SiegeAgentPlace> placeList = new List<SiegeAgentPlace>();
        // Helpers stand behind the engine in pairs: i % 2 picks x of -1.2 or 1.2, and i / 2 is
        // integer division, so places 1 and 2 are at z -1.2 and places 3 and 4 one unit further
        // back at z -2.2.
        for (int i = 0; i < places; i++)
            placeList.Add(Child(prefab, "Place " + (i + 1), new Vector3(i % 2 == 0 ? -1.2f : 1.2f, 0f, -1.2f - i / 2)).AddComponent<SiegeAgentPlace>());
        GameObject part = Child(prefab, "Part", Vector3.up);
        // The part's collider starts off.
        part.AddComponent<BoxCollider>().enabled = false;

        // Shared by every engine: 1.2 move speed, 2.5 attack radius, 2 seconds between attacks, 40
        // damage, and one front and one back wheel.
        List<object> fields = new List<object> { "m_useGPUI", false, "m_agentType", type, "m_faction", Factions.ORCS, "m_maxHealth", health, "m_moveSpeed", 1.2f,
            "m_attackRadius", 2.5f, "m_attackTime", 2f, "m_damageDataSO", Damage(40f), "m_places", placeList, "m_wheels1", new List<Transform> { Child(prefab, "Front wheel", new Vector3(0f, 0.25f, 1f)).transform },
            "m_wheels2", new List<Transform> { Child(prefab, "Back wheel", new Vector3(0f, 0.2f, -0.8f)).transform }, "m_parts", new List<GameObject> { part } };

        if (type == AgentType.RAM)
        {
            // The ram's animator sits on its root, and its attack event at 1 calls EndMeleeAttack,
            // so its hit goes through the same range check as any melee agent.
            Animator animator = prefab.AddComponent<Animator>();
            animator.AddEvent("attack", 1f, "EndMeleeAttack");
            prefab.AddComponent<TagChangerMono>();
            fields.AddRange(new object[] { "m_unityAnimator", animator, "m_slopePos1", Child(prefab, "Slope front", Vector3.forward).transform,
                "m_slopePos2", Child(prefab, "Slope back", Vector3.back).transform, "m_ramModel", Child(prefab, "Model", Vector3.zero).transform });
        }
        else
        {
            // Ladder and tower animate a Model child, whose nearWall event at 1.5 calls
            // NearWallAnimationEnded.
            GameObject model = Child(prefab, "Model", Vector3.zero);
            Animator animator = model.AddComponent<Animator>();
            animator.AddEvent("nearWall", 1.5f, "NearWallAnimationEnded");
            model.AddComponent<SiegeLadderBaseAnimatorEvents>();

            GameObject updater = GameObject.CreatePrefab(name + " graph updater");
            updater.AddComponent<GraphUpdater>();
            // The graph walkable box is on the walkable layer, centred 2.5 ahead, the same offset
            // as m_graphRebuildOffset; the 3 by 4 by 5 rebuild box is larger than this 1.5 by 3.2
            // by 3.5 collider in every dimension.
            GameObject graphWalkable = Child(prefab, "Graph walkable", new Vector3(0f, 1.5f, 2.5f));
            graphWalkable.layer = Consts.LAYER_WALKABLE_INT;
            graphWalkable.AddComponent<BoxCollider>().size = new Vector3(1.5f, 3.2f, 3.5f);
            GameObject agentWalkable = Child(prefab, "Agent walkable", new Vector3(0f, 1.5f, 1f));
            agentWalkable.AddComponent<BoxCollider>().size = new Vector3(1.5f, 3f, 2f);

            // The link's end is 4 ahead of it, so it spans local z 0.5 to 4.5; it is stored
            // inactive.
            GameObject link = Child(prefab, "Link", new Vector3(0f, 0f, 0.5f));
            Add<NodeLinkSiegeLadder>(link, "m_end", Child(link, "End", new Vector3(0f, 0f, 4f)).transform);
            link.SetActive(false);
            CharacterWallPosition bottom = Child(prefab, name + " bottom", new Vector3(0f, 0f, 0.5f)).AddComponent<CharacterWallPosition>();
            // The top place is 3 up, level with the wall-top places, and is the only one listed as
            // connected with the wall; the bottom reaches the wall only through it.
            CharacterWallPosition top = Child(prefab, name + " top", new Vector3(0f, 3f, 2f)).AddComponent<CharacterWallPosition>();
            bottom.connections.Add(top);
            top.connections.Add(bottom);

            fields.AddRange(new object[] { "m_unityAnimator", animator, "m_graphUpdater_prefab", updater, "m_graphWalkable", graphWalkable, "m_agentWalkable", agentWalkable,
                "m_graphRebuildOffset", new Vector3(0f, 0f, 2.5f), "m_graphRebuildSize", new Vector3(3f, 4f, 5f),
                "m_links", new List<NodeLinkSiegeLadder> { link.GetComponent<NodeLinkSiegeLadder>() },
                "m_positions", new List<CharacterWallPosition> { bottom, top }, "m_positionsConnectedWithWall", new List<CharacterWallPosition> { top } });
        }

        // The list becomes the params array for Add, keeping the name and value pairs in order.
        Add<T>(prefab, fields.ToArray());
        return prefab;
    }
}
