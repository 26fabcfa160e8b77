/*
 * A fighting unit driven by conditions: each Think refreshes flags such as enemies in range,
 * attack cooldown and siege or wall state, and the AgentBehavior set in Init works from them when
 * BaseThink runs. Orcs track their map cell, the main target, nearby buildings and their own
 * side's sieges, while player units keep to their wall post. Combat helpers lock the agent on its
 * graph node and release it after a delay, attack animations finish in EndMeleeAttack or
 * EndRangedAttack, and damage, death and speed changes update the same flags and the NavAI
 * settings.
 */
using UnityEngine;
using Pathfinding;
using System.Collections.Generic;

/// <summary>
/// A unit that fights: it senses enemies, enemy buildings and its own side's sieges in its think,
/// and attacks, shoots, moves in formation and helps sieges through its behaviour.
/// </summary>
public class Agent : BaseAgent
{
    [SerializeField]
    protected AgentType m_agentType;
    [SerializeField]
    protected Factions m_faction = Factions.PLAYER;
    [SerializeField]
    protected AgentCombatType m_combatType = AgentCombatType.MELEE_COMBAT;
    [SerializeField]
    protected float m_agroRadius = 10f;
    [SerializeField]
    protected float m_attackRadius = 1.2f;
    [SerializeField]
    protected float m_attackTime = 1.5f;
    [SerializeField]
    protected float m_moveSpeed = 2f;
    [SerializeField]
    protected float m_catchupMoveSpeedMul = 1.5f;
    [SerializeField]
    protected float m_baseROVRadius = 0.4f;
    [SerializeField]
    protected float m_combatSizeX = 1f;
    [SerializeField]
    protected float m_combatSizeZ = 1f;
    [SerializeField]
    protected DamageDataSO m_damageDataSO;
    [SerializeField]
    protected GameObject m_arrowPrefab;
    [SerializeField]
    protected float m_arrowSpeed = 15f;
    [SerializeField]
    protected bool m_useOnWallPath = true;
    [SerializeField]
    protected CharacterWallPosition m_finalTargetWallPosition;

    /// <summary>
    /// Seconds between ReleaseCombatLockWithDelay and the unlock in Update.
    /// </summary>
    const float COMBAT_LOCK_RELEASE_DELAY = 0.5f;
    /// <summary>
    /// Seconds that DisableBuildingsFindForSomeTime pauses the building search.
    /// </summary>
    const float BUILDINGS_FIND_DISABLE_TIME = 2f;
    /// <summary>
    /// Cap for IncAgentRVORadius: from the 0.4 base, 12 steps of 0.05 reach it.
    /// </summary>
    const float MAX_RVO_RADIUS = 1f;

    protected BaseBuilding m_mainTarget;
    protected bool m_isSiegeBase;
    /// <summary>
    /// Passed to the map as its building filter; may be null.
    /// </summary>
    protected Dictionary<BuildingType, bool> m_filterBuildingsInRadius;
    /// <summary>
    /// Used as a set: any building whose type is a key is dropped, whatever its bool.
    /// </summary>
    protected Dictionary<BuildingType, bool> m_excludeBuildingsInRadius;
    protected Dictionary<BuildingType, bool> m_pickBuildingsWhenNoPathFilter = new Dictionary<BuildingType, bool>();

    List<AliveObject> m_enemies = new List<AliveObject>();
    AliveObject m_enemy;
    List<BaseBuilding> m_enemyBuildingsInAgroRadius = new List<BaseBuilding>();
    BaseBuilding m_userSelectedBuilding;
    BaseBuilding m_insideBuilding;
    NearBuildingPosition m_nearBuildingPosition;
    MapCell m_cell;

    Vector3 m_lastEnemyPos;
    Vector3 m_shootForce;
    /// <summary>
    /// MinValue makes the first Think see the cooldown as passed, so a new agent may attack at
    /// once.
    /// </summary>
    float m_lastAttackTime = float.MinValue;
    bool m_combatLocked;
    /// <summary>
    /// -1 means no release is pending; 0 or more is the time at which Update unlocks.
    /// </summary>
    float m_releaseCombatLockTime = -1f;
    GraphNode m_lockedNode;
    /// <summary>
    /// The node's tag before locking, put back on release.
    /// </summary>
    uint m_lockedNodeTag;
    Vector3 m_positionBeforeCombat;
    /// <summary>
    /// -1 means the building search is not paused.
    /// </summary>
    float m_buildingsFindDisabledUntil = -1f;

    Seeker m_closestEnemySeeker;
    Seeker m_buildingHelperGraphSeeker;
    Rigidbody m_rigidBody;
    float m_rigidBodyCreateTime;
    Vector3 m_pushBackForce;
    float m_moveSpeedMultiplier = 1f;
    bool m_godMode;

    SiegeBase m_targetSiege;
    SiegeBase m_instantSiege;
    SiegeBase m_linkedSiege;
    List<SiegeBase> m_siegesInRadius = new List<SiegeBase>();
    Formation m_formation;
    OnWallPath m_onWallPath = new OnWallPath();

    public override void OnEnable()
    {
        base.OnEnable();
        // Registered on every enable; OnDestroy and GoToValhala remove it.
        Game.instance.AddAgent(this);
    }

    public override void Init()
    {
        base.Init();

        // A second Seeker on the first graph, kept apart from m_seeker and exposed as
        // closestEnemySeeker.
        m_closestEnemySeeker = gameObject.AddComponent<Seeker>();
        m_closestEnemySeeker.graphMask = 1;
        m_rvo.radius = m_baseROVRadius;
        m_positionBeforeCombat = position;
        // Applies m_moveSpeed times the starting multiplier of 1 to the NavAI.
        SetBaseMoveSpeed();

        AddCondition(Conditions.CAN_UPDATE_CLOSEST_ENEMIES);
        // Player units fight anything in agro radius; others search for buildings and may join
        // sieges. The ranged and siege flags are added for either faction.
        if (m_faction == Factions.PLAYER)
        {
            AddCondition(Conditions.ATTACK_IF_ENEMIES_IN_AGRO_RADIUS);
        }
        else
        {
            AddCondition(Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING);
            AddCondition(Conditions.CAN_BE_LINKED_TO_SIEGE);
        }
        if (m_combatType == AgentCombatType.RANGED_COMBAT)
            AddCondition(Conditions.RANGED_ATTACKER);
        if (this is SiegeBase)
            AddCondition(Conditions.SIEGE_CANT_MOVE);

        // The behaviour is set last, after every starting condition is in place.
        ChangeAIBehavior(new AgentBehavior());
    }

    public virtual void OnDisable()
    {
        // Gives a combat-locked node back its saved tag when the agent is disabled.
        RestoreTagAndWalkable();
    }

    protected virtual void OnDestroy()
    {
        Debug.Log(name + " is removed");
        Game.instance.RemoveAgent(this);
        ResetEnemyObject();
        ResetFormation();
    }

    protected override void Update()
    {
        base.Update();

        // Fires once the delayed release time passes; a dead agent is unlocked but not allowed to
        // move again.
        if (m_combatLocked && m_releaseCombatLockTime >= 0f && Time.time >= m_releaseCombatLockTime)
        {
            m_combatLocked = false;
            RestoreTagAndWalkable();
            if (!dead)
                m_navAI.canMove = true;
        }
    }

    protected override void Think()
    {
        // A dead agent skips every update but still runs BaseThink.
        if (!dead)
        {
            if (HaveCondition(Conditions.CAN_UPDATE_CLOSEST_ENEMIES))
                UpdateEnemies();

            // With an attack time of 2, an attack saved at t = 10 brings the flag back on the
            // first think at t = 12 or later; SaveAttackTime clears it.
            if (Time.time - m_lastAttackTime >= m_attackTime)
                AddCondition(Conditions.ATTACK_TIME);

            // Only the ORCS faction follows cells, targets, buildings and sieges; any other
            // faction takes the wall-post and hunger updates.
            if (m_faction == Factions.ORCS)
            {
                UpdateCellUnderAgent();
                UpdateMainTarget();
                UpdateBuildingsFind();
                UpdateSieges();
            }
            else
            {
                UpdateOnWallPath();
                UpdateHungry();
            }
        }

        BaseThink();
        m_dbgCurrentSchedule = m_aiBehavior.currentSchedule.id;
        m_dbgCurrentTask = m_aiBehavior.currentSchedule.currentTask?.GetType().Name;
    }

    /// <summary>
    /// Living enemy agents in the agro radius, closest first. The closest one in attack radius
    /// becomes the enemy, unless the agent keeps to the building it attacks.
    /// </summary>
    void UpdateEnemies()
    {
        // Any faction other than PLAYER hunts PLAYER units.
        Factions enemyFaction = m_faction == Factions.PLAYER ? Factions.ORCS : Factions.PLAYER;
        List<Agent> agents = Game.instance.GetAgentsInRadius2(position, m_agroRadius, enemyFaction, true, true);
        // Closest first by straight-line distance; the list is rebuilt on every think.
        agents.Sort((a, b) => Vector3.Distance(a.position, position).CompareTo(Vector3.Distance(b.position, position)));
        m_enemies.Clear();
        m_enemies.AddRange(agents);

        // Only the closest enemy is tested against the attack radius.
        if (m_enemies.Count > 0 && IsAgentInAttackRadius(m_enemies[0]))
        {
            AddCondition(Conditions.HAVE_ENEMIES_IN_ATTACK_RADIUS);
            // The base NeedAgrToAttakingEnemyWhileAttackBuilding returns true, so a plain Agent
            // leaves a building target for an agent in range unless a subclass overrides it.
            bool keepBuilding = m_enemy is BaseBuilding && !NeedAgrToAttakingEnemyWhileAttackBuilding();
            // A current agent enemy that is alive and in range is kept even when another is
            // closer; otherwise the closest one is taken.
            if (!keepBuilding && (!(m_enemy is Agent) || EnemyDeadOrNull() || !IsAgentInAttackRadius(m_enemy)))
                SetEnemy(m_enemies[0]);
        }
        else
        {
            RemoveCondition(Conditions.HAVE_ENEMIES_IN_ATTACK_RADIUS);
        }

        // COMBAT_ALLARMED is added only once, so the saved position is where the agent stood when
        // it first saw enemies with agro attacking allowed.
        if (m_enemies.Count > 0 && canAttackEnemiesInAgroRadius && !HaveCondition(Conditions.COMBAT_ALLARMED))
        {
            AddCondition(Conditions.COMBAT_ALLARMED);
            m_positionBeforeCombat = position;
        }

        // Added here but never removed by this method.
        if (m_enemies.Count > 0)
            AddCondition(Conditions.CAN_ATTACK_WHILE_MOVING);
    }

    void UpdateBuildingsFind()
    {
        // A pause started at t = 5 ends on the first think at t = 7 or later, and the search
        // returns unless the agent is then near a siege.
        if (m_buildingsFindDisabledUntil >= 0f && Time.time >= m_buildingsFindDisabledUntil)
        {
            m_buildingsFindDisabledUntil = -1f;
            if (!HaveCondition(Conditions.NEAR_SIEGE))
                AddCondition(Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING);
        }

        if (HaveCondition(Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING))
            FindBuildingsInRadius();
    }

    /// <summary>
    /// Sieges of the own side in the agro radius: one that needs a helper with a free place, and
    /// the ones whose escort formation has room.
    /// </summary>
    void UpdateSieges()
    {
        m_siegesInRadius.Clear();
        // Siege engines do not look for other sieges; their list stays empty.
        if (m_isSiegeBase)
            return;

        // Only own-side agents that are SiegeBase count.
        foreach (Agent agent in Game.instance.GetAgentsInRadius2(position, m_agroRadius, m_faction, true, false))
        {
            if (agent is SiegeBase)
                m_siegesInRadius.Add((SiegeBase)agent);
        }

        RemoveCondition(Conditions.ENEMY_HAVE_FREE_PLACE_NEAR_SIEGE);
        RemoveCondition(Conditions.ENEMY_HAVE_FREE_PLACE_IN_SIEGE_FORMATION);
        foreach (SiegeBase siege in m_siegesInRadius)
        {
            if (siege.needAgent && siege.GetFreeAgentPlace() != null)
            {
                AddCondition(Conditions.ENEMY_HAVE_FREE_PLACE_NEAR_SIEGE);
                // The flag added here fails this test for every later siege, so only the first
                // qualifying siege in the list becomes the target, and only while the agent is
                // neither near nor linked to a siege.
                if (!HaveCondition(Conditions.NEAR_SIEGE) && !HaveCondition(Conditions.AGENT_LINKED_TO_SIEGE) && !HaveCondition(Conditions.HAVE_SIEGE_WICH_NEED_AGENT))
                {
                    SetTargetSiege(siege);
                    AddCondition(Conditions.HAVE_SIEGE_WICH_NEED_AGENT);
                }
            }
            // Formation room is checked for every siege, independent of the helper test.
            if (siege.haveLinkedAgentFormation && siege.canAddLinkedAgent)
                AddCondition(Conditions.ENEMY_HAVE_FREE_PLACE_IN_SIEGE_FORMATION);
        }
    }

    /// <summary>
    /// A player's unit away from its wall post gets a path back to it.
    /// </summary>
    void UpdateOnWallPath()
    {
        if (!m_useOnWallPath || m_finalTargetWallPosition == null)
            return;

        // Only horizontal distance counts, so within 1 unit on x and z the agent is on its post at
        // any height.
        Vector3 toPost = m_finalTargetWallPosition.position - position;
        toPost.y = 0f;
        if (toPost.magnitude <= 1f)
        {
            AddCondition(Conditions.PLAYER_UNIT_ON_WALLS);
            RemoveCondition(Conditions.HAVE_ON_WALL_PATH);
            m_onWallPath.Reset();
            return;
        }

        RemoveCondition(Conditions.PLAYER_UNIT_ON_WALLS);
        // A path is searched only while none is set; once found it is kept until the agent reaches
        // the post.
        if (m_onWallPath.pathSet || m_onWallPath.Find(OnWallPositionsManager.instance.GetClosestPosition(position, m_finalTargetWallPosition.wallZoneID), m_finalTargetWallPosition))
            AddCondition(Conditions.HAVE_ON_WALL_PATH);
    }

    protected void UpdateCellUnderAgent()
    {
        // Off the map the cell is null and the condition is removed.
        m_cell = Map.instance.GetCell(position);
        if (m_mainTarget != null && m_cell != null && m_cell == m_mainTarget.cell)
            AddCondition(Conditions.ENEMY_IN_MAIN_TARGET_CELL);
        else
            RemoveCondition(Conditions.ENEMY_IN_MAIN_TARGET_CELL);
    }

    protected void UpdateMainTarget()
    {
        // Read on every think, so a dead or missing main target clears the flag at once.
        m_mainTarget = Map.instance.GetMainTarget();
        if (m_mainTarget != null && !m_mainTarget.dead)
        {
            // The helper seeker is created the first time a living main target is seen, not in
            // Init.
            CreateBuildingHelperGraphSeeker();
            AddCondition(Conditions.ENEMY_HAVE_MAIN_TARGET);
        }
        else
        {
            RemoveCondition(Conditions.ENEMY_HAVE_MAIN_TARGET);
        }
    }

    protected void UpdateSurfaceType()
    {
        // Wall only while the agent stands on its wall post.
        m_surfaceType = inOnWallPath ? SurfaceType.WALL : SurfaceType.GROUND;
    }

    /// <summary>
    /// Enemy buildings in the agro radius that pass the filters, closest first; the main target
    /// comes last, so an agent with nothing near still heads for it.
    /// </summary>
    protected void FindBuildingsInRadius()
    {
        m_enemyBuildingsInAgroRadius = Map.instance.GetBuildingsInRadius(position, m_agroRadius, m_filterBuildingsInRadius);
        if (m_excludeBuildingsInRadius != null)
            m_enemyBuildingsInAgroRadius.RemoveAll(x => m_excludeBuildingsInRadius.ContainsKey(x.type));

        // The main target is appended after the map's buildings even when it lies outside the agro
        // radius.
        if (HaveCondition(Conditions.ENEMY_HAVE_MAIN_TARGET) && !m_enemyBuildingsInAgroRadius.Contains(m_mainTarget))
            m_enemyBuildingsInAgroRadius.Add(m_mainTarget);
    }

    public void DisableBuildingsFindForSomeTime()
    {
        // At t = 5 this pauses searching until t = 7; UpdateBuildingsFind brings it back.
        m_buildingsFindDisabledUntil = Time.time + BUILDINGS_FIND_DISABLE_TIME;
        RemoveCondition(Conditions.CAN_SEARCH_FOR_CLOSEST_BUILDING);
    }

    protected void CreateBuildingHelperGraphSeeker()
    {
        if (m_buildingHelperGraphSeeker != null)
            return;

        m_buildingHelperGraphSeeker = gameObject.AddComponent<Seeker>();
        // Mask 2 keeps this seeker on the second graph.
        m_buildingHelperGraphSeeker.graphMask = 2;
    }

    public void SetEnemy(AliveObject enemy)
    {
        // Setting the current enemy again, or any enemy while dead, changes nothing.
        if (enemy == m_enemy || dead)
            return;

        // Releases the old near-building spot before taking the new enemy.
        ResetEnemyObject();
        m_enemy = enemy;
        UpdateLastEnemyPos();
        if (enemy is BaseBuilding)
        {
            AddCondition(Conditions.HAVE_ENEMY_BUILDING);
            Debug.Log(name + " targets " + enemy.name);
        }
    }

    public void ResetEnemyObject()
    {
        // Passes true when dropping the enemy; SetNearBuildingPosition passes false when only
        // switching spots.
        if (m_nearBuildingPosition != null)
            m_nearBuildingPosition.RemoveAgent(this, true);
        m_enemy = null;
        RemoveCondition(Conditions.HAVE_ENEMY_BUILDING);
        RemoveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS);
    }

    public bool EnemyDeadOrNull()
    {
        return m_enemy == null || m_enemy.dead;
    }

    /// <summary>
    /// The player's order to attack a building; the behaviour takes it up at the next think.
    /// </summary>
    public void SetUserSelectedBuilding(BaseBuilding building)
    {
        m_userSelectedBuilding = building;
        AddCondition(Conditions.ENEMY_BUILDING_CHANGED);
        ThinkOnNextFrame();
    }

    public void SetNearBuildingPosition(NearBuildingPosition nearBuildingPosition)
    {
        if (m_nearBuildingPosition != null && m_nearBuildingPosition != nearBuildingPosition)
            m_nearBuildingPosition.RemoveAgent(this, false);
        m_nearBuildingPosition = nearBuildingPosition;
    }

    public void SetInsideBuilding(BaseBuilding building)
    {
        m_insideBuilding = building;
        StopInPosition();
    }

    public Vector3 GetEnemyBuildingPosition()
    {
        // Needs a building enemy; the cast fails for anything else.
        return ((BaseBuilding)m_enemy).GetClosestPoint(position);
    }

    public bool IsAgentInAttackRadius(AliveObject target)
    {
        // Buildings are measured to their closest point minus the agent's own radius, agents minus
        // both radii; e.g. centres 2 apart with radii 0.4 each give 2 - 0.4 - 0.4 = 1.2, just
        // inside the default 1.2 attack radius.
        if (target is BaseBuilding)
            return Vector3.Distance(position, ((BaseBuilding)target).GetClosestPoint(position)) - radius <= m_attackRadius;
        return Vector3.Distance(position, target.position) - target.radius - radius <= m_attackRadius;
    }

    public void UpdateLastEnemyPos()
    {
        if (m_enemy != null)
            m_lastEnemyPos = m_enemy.position;
    }

    public Vector3 GetPositionBeforeCombat()
    {
        return m_positionBeforeCombat;
    }

    /// <summary>
    /// Stops the agent where it stands and marks its node as taken until the lock is released.
    /// </summary>
    public void LockInPositionForCombat()
    {
        // Calling again while locked still cancels a pending release, so the agent stays locked.
        m_releaseCombatLockTime = -1f;
        if (m_combatLocked)
            return;

        m_combatLocked = true;
        StopInPosition();
        m_navAI.canMove = false;

        m_lockedNode = unitsGraphNode;
        if (m_lockedNode != null)
        {
            m_lockedNodeTag = m_lockedNode.Tag;
            // The node's tag is saved before it is set to 5.
            m_lockedNode.Tag = 5;
        }
    }

    public void ReleaseCombatLockWithDelay()
    {
        // At t = 3 this makes Update unlock at t = 3.5; without a lock it does nothing.
        if (m_combatLocked)
            m_releaseCombatLockTime = Time.time + COMBAT_LOCK_RELEASE_DELAY;
    }

    public void RestoreTagAndWalkable()
    {
        if (m_lockedNode != null)
        {
            m_lockedNode.Tag = m_lockedNodeTag;
            // The node is also set walkable, whatever it was before the lock.
            m_lockedNode.Walkable = true;
            m_lockedNode = null;
        }
    }

    public void SaveAttackTime()
    {
        m_lastAttackTime = Time.time;
        RemoveCondition(Conditions.ATTACK_TIME);
    }

    public void MeleeAttackAnim()
    {
        // GPU crowd agents play the crowd clip; others fire the Unity animator's attack trigger.
        if (m_useGPUI)
            PlayAnimation(AgentAnimationType.MELEE_ATTACK, 0f, 1f, 0.1f);
        else
            m_unityAnimator.SetTrigger("attack");
    }

    public void PlayRangedAttackAnim(Vector3 shootForce)
    {
        // Kept for EndRangedAttack, which launches the arrow with it.
        m_shootForce = shootForce;
        if (m_useGPUI)
            PlayAnimation(AgentAnimationType.RANGED_ATTACK, 0f, 1f, 0.1f);
        else
            m_unityAnimator.SetTrigger("attack");
    }

    public override void EndMeleeAttack()
    {
        // The hit is checked again when the swing ends, so an enemy that died or moved out of
        // range takes nothing, but ATTACK_ENDED is still set.
        if (!EnemyDeadOrNull() && IsAgentInAttackRadius(m_enemy))
        {
            DamageData damageData = new DamageData(this, m_damageDataSO);
            Debug.Log(name + " strikes " + m_enemy.name + " for " + damageData.damage);
            m_enemy.TakeDamage(damageData);
        }
        AddCondition(Conditions.ATTACK_ENDED);
    }

    public override void EndRangedAttack()
    {
        // The arrow gets the force saved by PlayRangedAttackAnim.
        Projectile arrow = Instantiate(m_arrowPrefab, arrowStartPosition, transform.rotation).GetComponent<Projectile>();
        arrow.Launch(this, m_shootForce);
        AddCondition(Conditions.ATTACK_ENDED);
    }

    /// <summary>
    /// 1.5 up and 0.8 ahead of the agent.
    /// </summary>
    protected Vector3 arrowStartPosition { get { return position + Vector3.up * 1.5f + forward * 0.8f; } }

    /// <summary>
    /// The impulse that sends an arrow of unit mass at m_arrowSpeed over the ground to the target,
    /// missed by up to randomUnitFactor units.
    /// </summary>
    public Vector3 GetArrowShotForce(bool aimAtArrowTarget, float randomUnitFactor)
    {
        // Aims one unit above the enemy's last recorded position unless told to use an enemy
        // agent's own arrow target.
        Vector3 target = m_lastEnemyPos + Vector3.up;
        if (aimAtArrowTarget && m_enemy is Agent)
            target = ((Agent)m_enemy).GetArrowTarget();

        // The miss is flattened onto the ground plane.
        Vector3 miss = Random.insideUnitSphere * randomUnitFactor;
        miss.y = 0f;
        Vector3 delta = target + miss - arrowStartPosition;
        Vector3 ground = new Vector3(delta.x, 0f, delta.z);
        // Flight time is horizontal distance over speed, at least 0.1, and the upward speed
        // cancels gravity over it: at the default speed of 15, a target 15 away at launch height
        // gives t = 1 and y speed 0.5 * 9.81 * 1 = 4.905, and 4.905 * 1 - 0.5 * 9.81 * 1 = 0 on
        // arrival.
        float flightTime = Mathf.Max(ground.magnitude / m_arrowSpeed, 0.1f);
        Vector3 velocity = ground / flightTime;
        velocity.y = delta.y / flightTime + 0.5f * 9.81f * flightTime;
        return velocity;
    }

    public virtual Vector3 GetArrowTarget()
    {
        // One unit above the agent's position.
        return position + Vector3.up;
    }

    public virtual bool NeedAgrToAttakingEnemyWhileAttackBuilding()
    {
        // True lets UpdateEnemies replace a building target with an agent in range.
        return true;
    }

    public override void TakeDamage(DamageData damageData)
    {
        // God mode and death ignore all damage.
        if (m_godMode || dead)
            return;

        base.TakeDamage(damageData);
        // Push back only reaches survivors that are not sieges, e.g. the shell's 150 along the hit
        // direction; player units also lose their stand position.
        if (!dead && !m_isSiegeBase && damageData.pushBackForce > 0f)
        {
            Debug.Log(name + " takes " + damageData.damage.ToString("0") + " damage and is thrown back");
            m_pushBackForce = damageData.direction * damageData.pushBackForce;
            AddCondition(Conditions.PUSHED_BACK);
            if (m_faction == Factions.PLAYER)
                AddCondition(Conditions.OUT_OF_STAND_POSITION);
        }
    }

    protected override void Die()
    {
        Debug.Log(name + " dies");
        ResetEnemyObject();
        // Leaves the siege only if it was near it or heading there and the siege still stands.
        if (m_targetSiege != null && !m_targetSiege.dead && (HaveCondition(Conditions.NEAR_SIEGE) || HaveCondition(Conditions.MOVE_NEAR_SIEGE)))
            m_targetSiege.RemoveHelperAgent(this);
        base.Die();
    }

    public void GoToValhala()
    {
        Debug.Log(name + " goes to Valhalla");
        Game.instance.RemoveAgent(this);
        // The agent leaves the game's list at once, and its object goes after deadTime.
        Destroy(gameObject, deadTime);
    }

    public void CreateRigidBody()
    {
        m_rigidBody = gameObject.AddComponent<Rigidbody>();
        // OnTheGround compares against this time, so it reads false in the frame the body is made.
        m_rigidBodyCreateTime = Time.time;
    }

    public void DestroyRigidBody()
    {
        Destroy(m_rigidBody);
        m_rigidBody = null;
    }

    public bool OnTheGround()
    {
        // Needs CreateRigidBody first; true once within 0.05 above the terrain and not rising.
        return Time.time > m_rigidBodyCreateTime &&
            position.y <= TerrainEditor.instance.terrain.SampleHeight(position) + 0.05f &&
            m_rigidBody.velocity.y <= 0f;
    }

    public void IncAgentRVORadius()
    {
        // Each call adds 0.05.
        m_rvo.radius = Mathf.Min(m_rvo.radius + 0.05f, MAX_RVO_RADIUS);
    }

    public void ResetRVORadius()
    {
        m_rvo.radius = m_baseROVRadius;
    }

    public void SetBaseMoveSpeed(bool smooth = false)
    {
        float speed = m_moveSpeed * m_moveSpeedMultiplier;
        // Smooth moves toward the target by m_moveSpeed per second: a base of 2 with multiplier
        // 0.5 eases from 3 down to 1 over one second.
        m_navAI.maxSpeed = smooth ? Mathf.MoveTowards(m_navAI.maxSpeed, speed, m_moveSpeed * Time.deltaTime) : speed;
    }

    public void SetCatchupMoveSpeed()
    {
        // The orc's 2.5 becomes 3.75 with the default 1.5 catch-up factor.
        m_navAI.maxSpeed = m_moveSpeed * m_moveSpeedMultiplier * m_catchupMoveSpeedMul;
    }

    public void SetMoveSpeed(float speed)
    {
        m_navAI.maxSpeed = speed;
    }

    public void SetMoveSpeedMultiplier(float multiplier)
    {
        m_moveSpeedMultiplier = multiplier;
        // Applied at once, without smoothing.
        SetBaseMoveSpeed();
    }

    public void SetTargetSiege(SiegeBase siege)
    {
        m_targetSiege = siege;
    }

    public void ResetTargetSiege()
    {
        m_targetSiege = null;
        RemoveCondition(Conditions.HAVE_SIEGE_WICH_NEED_AGENT);
    }

    public void SetInstantSiege(SiegeBase siege)
    {
        m_instantSiege = siege;
        // Instant and linked sieges also become the target siege, and their reset methods leave
        // the target set.
        m_targetSiege = siege;
    }

    public void ResetInstantSiege()
    {
        m_instantSiege = null;
    }

    public void SetLinkedSiege(SiegeBase siege)
    {
        m_linkedSiege = siege;
        m_targetSiege = siege;
    }

    public void ResetLinkedSiege()
    {
        m_linkedSiege = null;
        // Unlinking makes the agent available for linking again and drops its formation.
        RemoveCondition(Conditions.AGENT_LINKED_TO_SIEGE);
        AddCondition(Conditions.CAN_BE_LINKED_TO_SIEGE);
        ResetFormation();
    }

    public void SetFormation(Formation formation)
    {
        m_formation = formation;
        AddCondition(Conditions.HAVE_FORMATION);
        AddCondition(Conditions.NEED_MOVE_IN_FORMATION);
    }

    public void ResetFormation()
    {
        // Leaves the formation before forgetting it.
        if (m_formation != null)
            m_formation.RemoveAgent(this);
        m_formation = null;
        RemoveCondition(Conditions.HAVE_FORMATION);
        RemoveCondition(Conditions.NEED_MOVE_IN_FORMATION);
    }

    public SiegeLadderBase GetFirstLadderInWay()
    {
        return m_onWallPath.firstLadder;
    }

    public AgentType agentType { get { return m_agentType; } }
    public Factions faction { get { return m_faction; } }
    public AgentCombatType combatType { get { return m_combatType; } }
    public bool isWorker { get { return this is WorkerAgent; } }
    public float attackRadius { get { return m_attackRadius; } }
    public float baseROVRadius { get { return m_baseROVRadius; } }
    public AliveObject enemy { get { return m_enemy; } }
    public List<AliveObject> enemies { get { return m_enemies; } }
    public List<BaseBuilding> enemyBuildingsInAgroRadius { get { return m_enemyBuildingsInAgroRadius; } }
    public BaseBuilding mainTarget { get { return m_mainTarget; } }
    public BaseBuilding userSelectedBuilding { get { return m_userSelectedBuilding; } }
    public Dictionary<BuildingType, bool> pickBuildingsWhenNoPathFilter { get { return m_pickBuildingsWhenNoPathFilter; } }
    public NearBuildingPosition nearBuildingPosition { get { return m_nearBuildingPosition; } }
    public virtual NearBuildingPositionType nearBuildingPositionType { get { return NearBuildingPositionType.AGENT; } }
    public bool canAttackEnemiesInAgroRadius { get { return HaveCondition(Conditions.ATTACK_IF_ENEMIES_IN_AGRO_RADIUS); } }
    public bool canEngageEnemy { get { return HaveCondition(Conditions.HAVE_ENEMIES_IN_ATTACK_RADIUS); } }
    public Seeker seeker { get { return m_seeker; } }
    public Seeker closestEnemySeeker { get { return m_closestEnemySeeker; } }
    public Seeker buildingHelperGraphSeeker { get { return m_buildingHelperGraphSeeker; } }
    public Rigidbody rigidBody { get { return m_rigidBody; } }
    public Vector3 pushBackForce { get { return m_pushBackForce; } }
    public bool godMode { set { m_godMode = value; } }
    public SiegeBase targetSiege { get { return m_targetSiege; } }
    public SiegeBase instantSiege { get { return m_instantSiege; } }
    public SiegeBase linkedSiege { get { return m_linkedSiege; } }
    public List<SiegeBase> siegesInRadius { get { return m_siegesInRadius; } }
    public Formation formation { get { return m_formation; } }
    /// <summary>
    /// Needs a formation; with none it throws.
    /// </summary>
    public int formationPosId { get { return m_formation.GetAgentPosId(this); } }
    public bool useOnWallPath { get { return m_useOnWallPath; } }
    /// <summary>
    /// The same flag UpdateOnWallPath sets within 1 unit of the post.
    /// </summary>
    public bool inOnWallPath { get { return HaveCondition(Conditions.PLAYER_UNIT_ON_WALLS); } }
    public OnWallPath onWallPath { get { return m_onWallPath; } }
    public CharacterWallPosition finalTargetWallPosition { get { return m_finalTargetWallPosition; } }
}
