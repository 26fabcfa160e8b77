/*
 * Base for siege engines that are moved by helper agents standing at fixed places, with a separate
 * formation of linked agents following behind. An agent sent to a place is tracked as "in way"
 * until AddHelperAgents parents it to that place and turns off its navigation. Removing the last
 * helper gives the siege SIEGE_CANT_MOVE. Think creates the formation lazily and keeps it targeted
 * two units behind the siege, while Update turns the wheels by the distance travelled. On death
 * the helpers are killed, the formation is flagged for destruction and the parts become physics
 * debris.
 */
using Pathfinding;
using Pathfinding.RVO;
using System.Collections.Generic;
using UnityEngine;

public class SiegeBase : Agent
{
    [SerializeField] List<SiegeAgentPlace> m_places = new List<SiegeAgentPlace>();

    [SerializeField] protected List<Agent> m_helperAgents = new List<Agent>();

    [SerializeField] List<Agent> m_linkedAgents = new List<Agent>();

    [SerializeField] List<Transform> m_wheels1 = null;
    [SerializeField] List<Transform> m_wheels2 = null;
    [Space(10), SerializeField] float m_wheels1Radius = 0.25f;
    [SerializeField] float m_wheels2Radius = 0.2f;

    [SerializeField] List<GameObject> m_parts = new List<GameObject>();
    [SerializeField] float m_partsPushForce = 100;
    [SerializeField] Vector3 m_partsPushOffset = Vector3.zero;

    [SerializeField] protected bool m_chopTreesInRadius = true;
    [SerializeField] protected float m_chopTreesRadius = 3;
    [SerializeField] protected Vector3 m_shopTreesPosition = Vector3.zero;

    [SerializeField] protected int m_nearTreeTagPenalty = 0;

    /// <summary>
    /// Agents that already hold a place and are walking to it; needAgent counts them so a place is
    /// not requested twice.
    /// </summary>
    List<Agent> m_agentsInWay = new List<Agent>();

    /// <summary>
    /// Wheel circumferences, set in OnEnable; a radius of 0.25 gives about 1.571.
    /// </summary>
    float l1, l2;

    Vector3 prevPos;
    Vector3 deltaPos;

    /// <summary>
    /// The size and the cap are read only in CreateFormation, so setting them later has no effect
    /// on a formation that already exists.
    /// </summary>
    Vector2Int m_formationSize = new Vector2Int(4, 3);
    protected Formation m_linkedAgentsFormation;
    int m_maxAgentsInFormation = 12;

    /// <summary>
    /// The last target sent to the formation, used to skip small retargets.
    /// </summary>
    Vector3 m_lastFormationTarget = Vector3.zero;

    public bool canAddLinkedAgent
    {
        get
        {
            if (m_linkedAgentsFormation != null)
                return m_linkedAgentsFormation.canAddAgent;
            // Before the formation exists, the limit is checked against the recorded linked
            // agents.
            return m_maxAgentsInFormation > m_linkedAgents.Count;
        }
    }
    /// <summary>
    /// For example, 4 places with 2 helpers and 1 agent in way gives 3 &lt; 4, so one more is
    /// needed; the answer is always false once the siege stands near a wall.
    /// </summary>
    public bool needAgent { get { return !HaveCondition(Conditions.SIEGE_STAND_NEAR_WALL) && (m_helperAgents.Count + m_agentsInWay.Count) < m_places.Count; } }

    public bool haveLinkedAgentFormation { get { return m_linkedAgentsFormation != null; } }
    public Formation linkedAgentFormation { get { return m_linkedAgentsFormation; } }
    public int linkedAgentCount { get { return m_linkedAgentsFormation != null ? m_linkedAgentsFormation.agentsCount : 0; } }

    public bool siegeNearWallAndGraphUpdate { get { return HaveCondition(Conditions.SIEGE_STAND_NEAR_WALL) && HaveCondition(Conditions.SIEGE_GRAPH_UPDATED); } }
    public override void OnEnable()
    {
        m_mainGraphType = GameGraphType.TERRAIN_GRAPH;

        base.OnEnable();

        m_isSiegeBase = true;

        m_useOnWallPath = false;

        l1 = 2 * m_wheels1Radius * Mathf.PI;
        l2 = 2 * m_wheels2Radius * Mathf.PI;

        prevPos = position;

        ThinkOnNextFrame();
    }
    public override void Init()
    {
        base.Init();

        m_useOnWallPath = false;

        // Each helper assigned in the inspector takes its closest place, and SetAgent runs first
        // because AddHelperAgents finds the place through HaveAgent and parents the helper to it.
        foreach (var helper in m_helperAgents)
        {
            helper.SetTargetSiege(this);
            helper.AddCondition(Conditions.NEAR_SIEGE);
            helper.AddCondition(Conditions.STAND_NEAR_SIEGE);
            GetClosestPlace(helper.position).SetAgent(helper);

            AddHelperAgents(helper);
        }

        m_aiBehavior = new BaseSiegeBehavior();
        m_aiBehavior.Init(this);


        RemoveCondition(Conditions.ATTACK_IF_ENEMIES_IN_AGRO_RADIUS);


        m_seeker.tagPenalties[4] = m_nearTreeTagPenalty;
        foreach (TagChangerMono tagChanger in GetComponents<TagChangerMono>())
        {
            tagChanger.radius += 3;
        }
    }

    protected override void Update()
    {
        base.Update();

        // Rotation equals distance over circumference times 360 degrees: moving 0.1 units on a
        // 0.25 radius wheel turns it about -22.9 degrees around its local forward axis.
        deltaPos = position - prevPos;
        float deltaPosMag = deltaPos.magnitude;

        prevPos = position;

        float eulerAngle1 = -deltaPosMag / l1 * 360;
        float eulerAngle2 = -deltaPosMag / l2 * 360;

        foreach (var wheel in m_wheels1)
            wheel.Rotate(Vector3.forward, eulerAngle1);
        foreach (var wheel in m_wheels2)
            wheel.Rotate(Vector3.forward, eulerAngle2);
    }
    protected override void Think()
    {
        // The formation is created or retargeted before the base think runs.
        SiegeBaseThink();
        base.Think();
    }

    protected void SiegeBaseThink()
    {
        // The formation is built lazily on the first think while the siege is alive, from the
        // linked agents collected so far.
        if (m_linkedAgentsFormation == null && !dead)
        {
            CreateFormation();
        }

        MoveFormation();
    }

    protected void ChopTreesInRadius()
    {
        if (dead)
            return;

        if (m_chopTreesInRadius)
        {
            // The search centre is a local offset turned into world space, but the push direction
            // is measured from the siege position and turned 45 degrees about the up axis.
            foreach (Tree2 tree in TreesGenerator.instance.GetTreesInRadius(transform.TransformPoint(m_shopTreesPosition), false, m_chopTreesRadius))
            {
                Vector3 direction = (tree.position - position).normalized;
                tree.Chop(Quaternion.AngleAxis(-45, Vector3.up) * direction, true);
            }
        }
    }

    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();


        Gizmos.color = Color.white;

        // The wheel spheres are drawn at fixed world coordinates, without the transform.
        Gizmos.DrawWireSphere(new Vector3(0, m_wheels1Radius, 1), m_wheels1Radius);
        Gizmos.DrawWireSphere(new Vector3(0, m_wheels2Radius, -0.8f), m_wheels2Radius);

        if (m_chopTreesInRadius)
        {
            Gizmos.color = Color.red;

            Gizmos.DrawWireSphere(transform.TransformPoint(m_shopTreesPosition), m_chopTreesRadius);
        }

    }

    void CreateFormation()
    {
        // The formation starts two units behind the siege and moves at 1.25 times the siege's top
        // speed.
        m_linkedAgentsFormation = FormationManager.instance.CreateFormation(m_linkedAgents.Count, position - forward * 2, false);

        m_linkedAgentsFormation.canBeFollowedByAgents = true;

        m_linkedAgentsFormation.useSmallTeleportation = false;

        m_linkedAgentsFormation.InitAgents(m_linkedAgents);

        m_linkedAgentsFormation.SetSpeed(m_navAI.maxSpeed * 1.25f);

        m_linkedAgentsFormation.SetAimTransform(transform);

        // A zero in either dimension leaves the formation's own size in place.
        if (m_formationSize.x != 0 && m_formationSize.y != 0)
            m_linkedAgentsFormation.SetSize(m_formationSize.x, m_formationSize.y);

        m_linkedAgentsFormation.SetMaxAgentsCount(m_maxAgentsInFormation);
    }
    /// <summary>
    /// Linear scan that ignores whether a place is free; on a tie the earlier place wins, and with
    /// no places it returns null.
    /// </summary>
    SiegeAgentPlace GetClosestPlace(Vector3 pos)
    {
        SiegeAgentPlace closestSiegeAgentPlace = null;

        foreach (SiegeAgentPlace siegeAgentPlace in m_places)
        {
            if (closestSiegeAgentPlace == null || Vector3.Distance(siegeAgentPlace.position, pos) < Vector3.Distance(closestSiegeAgentPlace.position, pos))
                closestSiegeAgentPlace = siegeAgentPlace;
        }

        return closestSiegeAgentPlace;
    }

    public void KillHelperAgents()
    {
        foreach (Agent agent in m_helperAgents)
        {
            // godMode is cleared first, then each helper takes damage equal to its maximum health.
            agent.godMode = false;
            agent.TakeDamage(new DamageData(agent.maxHealth));
        }
    }
    public void KillOneHelperAgent()
    {
        // Only the first helper is killed; with no helpers nothing happens.
        if (m_helperAgents.Count > 0)
        {
            Agent helper = m_helperAgents[0];
            helper.godMode = false;
            helper.TakeDamage(new DamageData(helper.maxHealth));
        }
    }

    protected override void Die()
    {
        // A building target has its siegeMoveToSegment cleared before the base death logic runs.
        if (enemy is BaseBuilding)
        {
            ((BaseBuilding)enemy).siegeMoveToSegment = null;
        }

        base.Die();
        KillHelperAgents();

        if (m_linkedAgentsFormation != null)
            m_linkedAgentsFormation.m_needDestroy = true;

        foreach (GameObject obj in m_parts)
        {
            // Each part needs a Collider. It becomes debris with a new Rigidbody and is pushed
            // away from the siege centre with up to 0.25 units of random jitter, with the force
            // applied at the part's offset point.
            obj.GetComponent<Collider>().enabled = true;
            obj.layer = Consts.LAYER_DEBRIS_INT;

            Rigidbody rb = obj.AddComponent<Rigidbody>();
            rb.isKinematic = false;
            rb.interpolation = RigidbodyInterpolation.Interpolate;
            rb.AddForceAtPosition(Vector3.Normalize(obj.transform.position - transform.position + Random.insideUnitSphere * 0.25f) * m_partsPushForce, obj.transform.TransformPoint(m_partsPushOffset));
        }
    }
    public void ReleaseAgents()
    {
        ReleaseLinkedAgents();

        // Index 0 is removed repeatedly because RemoveHelperAgent takes the agent out of both
        // lists, which makes each loop shrink and end.
        while(m_agentsInWay.Count > 0)
        {
            RemoveHelperAgent(m_agentsInWay[0]);
        }

        while (m_helperAgents.Count > 0)
            RemoveHelperAgent(m_helperAgents[0]);
    }

    /// <summary>
    /// Requires a place that already holds this agent (set by Init or AddAgentInWay); otherwise
    /// Find returns null. The agent moves from the in-way list to the helpers, loses navigation and
    /// avoidance, and hands enemy updates over to the siege.
    /// </summary>
    public void AddHelperAgents(Agent agent)
    {
        if (!m_helperAgents.Contains(agent))
            m_helperAgents.Add(agent);

        m_agentsInWay.Remove(agent);

        EnableAgent(agent, false);

        SiegeAgentPlace siegeAgentPlace = m_places.Find(x => x.HaveAgent(agent));
        agent.transform.SetParent(siegeAgentPlace.transform);

        RemoveCondition(Conditions.SIEGE_CANT_MOVE);

        AddCondition(Conditions.CAN_UPDATE_CLOSEST_ENEMIES);

        agent.RemoveCondition(Conditions.CAN_UPDATE_CLOSEST_ENEMIES);
        agent.RemoveCondition(Conditions.ATTACK_IF_ENEMIES_IN_AGRO_RADIUS);
        agent.RemoveCondition(Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING);
    }
    /// <summary>
    /// Reverses AddHelperAgents. When the last helper leaves, the siege cannot move, loses its
    /// enemy-update conditions and drops its target unless it stands near a wall.
    /// </summary>
    public virtual void RemoveHelperAgent(Agent agent)
    {
        agent.RemoveCondition(Conditions.NEAR_SIEGE);
        agent.RemoveCondition(Conditions.MOVE_NEAR_SIEGE);
        agent.RemoveCondition(Conditions.STAND_NEAR_SIEGE);

        agent.transform.SetParent(null);

        EnableAgent(agent, true);

        m_helperAgents.Remove(agent);

        m_agentsInWay.Remove(agent);

        SiegeAgentPlace closestSiegeAgentPlace = m_places.Find(x => x.HaveAgent(agent));
        if (closestSiegeAgentPlace != null)
        {
            closestSiegeAgentPlace.ResetAgent();
        }

        if (m_helperAgents.Count == 0)
        {
            AddCondition(Conditions.SIEGE_CANT_MOVE);

            if (!HaveCondition(Conditions.SIEGE_STAND_NEAR_WALL))
                ResetEnemyObject();

            RemoveCondition(Conditions.CAN_UPDATE_CLOSEST_ENEMIES);
            RemoveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS);
        }

        agent.AddCondition(Conditions.CAN_UPDATE_CLOSEST_ENEMIES);
        agent.AddCondition(Conditions.ATTACK_IF_ENEMIES_IN_AGRO_RADIUS);
        agent.AddCondition(Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING);
    }

    /// <summary>
    /// Returns the first free place in list order, or null when every place is taken.
    /// </summary>
    public SiegeAgentPlace GetFreeAgentPlace()
    {
        foreach (SiegeAgentPlace siegeAgentPlace in m_places)
        {
            if (siegeAgentPlace.isFree)
                return siegeAgentPlace;
        }

        return null;
    }
    /// <summary>
    /// The place is reserved at once, so GetFreeAgentPlace does not hand it out again while the
    /// agent walks there.
    /// </summary>
    public void AddAgentInWay(Agent agent, SiegeAgentPlace place)
    {
        m_agentsInWay.Add(agent);
        agent.AddCondition(Conditions.MOVE_NEAR_SIEGE);
        place.SetAgent(agent);
    }
    /// <summary>
    /// A full siege refuses the agent. Before the formation exists the agent is only recorded and
    /// joins later through InitAgents; after that it is linked directly.
    /// </summary>
    public void AddLinkedAgent(Agent agent)
    {
        if (!canAddLinkedAgent)
            return;

        if (!m_linkedAgents.Contains(agent))
            m_linkedAgents.Add(agent);

        if (m_linkedAgentsFormation != null && !m_linkedAgentsFormation.HaveAgent(agent))
            LinkAgent(agent);
    }

    void LinkAgent(Agent agent)
    {
        agent.AddCondition(Conditions.AGENT_LINKED_TO_SIEGE);

        agent.RemoveCondition(Conditions.CAN_BE_LINKED_TO_SIEGE);

        agent.SetFormation(m_linkedAgentsFormation);
        m_linkedAgentsFormation.AddAgent(agent);

        agent.SetLinkedSiege(this);
    }
    public void RemoveLinkedAgent(Agent agent)
    {
        m_linkedAgents.Remove(agent);
        agent.ResetLinkedSiege();
    }
    public void ReleaseLinkedAgents()
    {
        while(m_linkedAgents.Count > 0)
            RemoveLinkedAgent(m_linkedAgents[0]);
    }
    public void SetFormationSize(int columns, int rows)
    {
        m_formationSize.Set(columns, rows);
    }
    public void SetMaxAgentsInFormation(int agentsCount)
    {
        m_maxAgentsInFormation = agentsCount;
    }
    /// <summary>
    /// The formation is retargeted only when the point two units behind has moved more than
    /// MAX_THINK_TIME units from the last target, but its aim follows the siege's forward on every
    /// call.
    /// </summary>
    public void MoveFormation()
    {
        if(m_linkedAgentsFormation != null)
        {
            Vector3 pos = position - forward * 2;

            if (Vector3.Distance(m_lastFormationTarget, pos) > MAX_THINK_TIME)
            {
                m_lastFormationTarget = pos;
                m_linkedAgentsFormation.SetTarget(m_lastFormationTarget, false);
            }

            m_linkedAgentsFormation.aimDirection = forward;
        }
    }
    public override bool NeedAgrToAttakingEnemyWhileAttackBuilding()
    {
        return false;
    }

    /// <summary>
    /// Toggles both NavAI and RVOController, which must exist on the agent.
    /// </summary>
    void EnableAgent(Agent agent, bool enable)
    {
        agent.GetComponent<NavAI>().enabled = enable;
        agent.GetComponent<RVOController>().enabled = enable;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        StopAllCoroutines();
    }
}
