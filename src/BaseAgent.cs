/*
 * Shared base of the navigating units. OnEnable wires the A* NavAI, Seeker and RVO components,
 * Update drives an AI behaviour by calling Think on a staggered timer, and the GPU-instanced crowd
 * model's animation blend follows the navigation velocity. Conditions are the shared state:
 * movement calls clear and set PATH_FOUND and NEED_MOVE_TO_TARGET, and the path callback restores
 * PATH_FOUND on success. Init runs once per object, after OnEnable has fetched the components, and
 * an AI behaviour must be assigned before the first Update.
 */
using UnityEngine;
using Pathfinding;
using Pathfinding.RVO;
using GPUInstancer.CrowdAnimations;
using System;

public class BaseAgent : AliveObject, ISelectable
{
    /// <summary>
    /// When false, the GPU crowd model is never created and running goes through m_unityAnimator's
    /// run bool instead.
    /// </summary>
    [SerializeField]
    protected bool m_useGPUI = true;
    [SerializeField]
    public GameGraphType m_mainGraphType = GameGraphType.GROUND;

    /// <summary>
    /// Its enum name must equal the prefab name of a prototype in the crowd manager's list, or
    /// CreateModel finds no model.
    /// </summary>
    [SerializeField]
    protected PrototypeType m_prototypeType = PrototypeType.PEON;

    [Space]
    [SerializeField]
    protected float m_runAnimSpeedMul = 1.5f;
    /// <summary>
    /// Velocity that counts as a full run (blend 1) while RUN plays; m_walkAnimMoveSpeed plays the
    /// same role for every other animation.
    /// </summary>
    [SerializeField]
    protected float m_runAnimMoveSpeed = 3f;
    [SerializeField]
    protected float m_walkAnimMoveSpeed = 1.5f;
    /// <summary>
    /// Applied as the local z position of the instantiated crowd model.
    /// </summary>
    [SerializeField]
    private float m_modelZOffset = .0f;

    [SerializeField]
    protected GameObject m_ragdollPrefab;

    [Space]
    [SerializeField]
    protected SurfaceType m_surfaceType;

    [SerializeField]
    protected Animator m_unityAnimator = null;


    [SerializeField]
    protected IconRendererObject m_iconRenderer;

    [Space(10f)]
    [SerializeField]
    protected ScheduleId m_dbgCurrentSchedule;
    [SerializeField]
    protected string m_dbgCurrentTask;

    protected CapsuleCollider m_collider;
    protected Ragdoll m_ragdoll;
    protected NavAI m_navAI;
    protected Seeker m_seeker;

    protected GameObject m_model = null;
    protected GPUICrowdPrefab m_crowdInstance = null;
    protected GPUICrowdPrototype m_prototype = null;
    protected AgentAnimator m_animator = null;
    bool m_modelCreated = false;

    protected RVOController m_rvo;
    protected BaseAIBehavior m_aiBehavior;
    /// <summary>
    /// Seconds since the last timed Think. It starts at a random value below MAX_THINK_TIME, so
    /// agents enabled on the same frame think on different frames.
    /// </summary>
    public float m_thinkTime = 0f;
    protected const float MAX_THINK_TIME = 0.2f;

    protected RaycastModifier m_raycastModifier;

    public SelectableObject selectableObject { get => m_selectableObject; }
    protected SelectableObject m_selectableObject;

    Transform m_selection = null;

    private GPUICrowdManager m_gpuiCrowdManager;
    protected bool m_needAutoRepath = false;

    bool m_inited = false;
    protected AudioSource m_audioSource;
    public override void OnEnable()
    {
        base.OnEnable();

        // NavAI starts with auto-repath and density behaviour off; needAutoRepath and
        // EnableRVODensityBehavior turn them on later.
        m_navAI = GetComponent<NavAI>();
        m_navAI.useAutoRepath = false;
        m_navAI.rvoDensityBehavior.enabled = false;
        m_navAI.pickNextWaypointDist = 0.15f;
        needAutoRepath = false;
        m_seeker = GetComponent<Seeker>();
        // Adds tags 4 and 5 to the seeker's traversable bitmask and leaves the other bits as they
        // were.
        m_seeker.traversableTags |= (1 << 4);
        m_seeker.traversableTags |= (1 << 5);
        m_rvo = GetComponent<RVOController>();

        if (m_selectableObject == null)
            m_selectableObject = gameObject.AddComponent<SelectableObject>();

        // RVO is configured but left disabled until EnableRVO or EnableNavAIMovement(true)
        // switches it on.
        m_rvo.maxNeighbours = 6;
        m_rvo.agentTimeHorizon = 1f;
        m_rvo.enabled = false;

        if (m_raycastModifier == null)
            m_raycastModifier = gameObject.AddComponent<RaycastModifier>();
        m_raycastModifier.useGraphRaycasting = false;
        m_raycastModifier.useGraphRaycasting = true;

        m_thinkTime = UnityEngine.Random.Range(0f, MAX_THINK_TIME);

        // An agent starts with PATH_FOUND set; SetTargetPos clears it until a path arrives.
        AddCondition(Conditions.PATH_FOUND);

        // The audio source is optional and is only read from a child named audio_source, with
        // doppler switched off.
        if(transform.Find("audio_source") != null)
        {
            m_audioSource = transform.Find("audio_source").GetComponent<AudioSource>();
            m_audioSource.dopplerLevel = 0;
        }

        // Init runs only once per object, while the component lookups above repeat on every
        // enable.
        if (!m_inited)
        {
            Init();
        }

        m_collider = GetComponent<CapsuleCollider>();
    }

    public virtual void Init()
    {
        m_inited = true;
        m_ragdoll = GetComponent<Ragdoll>();
        m_rvo = GetComponent<RVOController>();
        // Routing seeker results through OnPathComplete lets the agent set PATH_FOUND after NavAI
        // has taken the path.
        m_seeker.pathCallback = OnPathComplete;
        if (m_useGPUI)
            CreateModel();

        m_selection = transform.Find("agent_selection");
        ShowSelection(false);
    }

    /// <summary>
    /// While the current schedule is completed or failed, Think runs every frame so a new schedule
    /// is picked at once. Otherwise it runs when the timer passes 0.2 s: 0.19 + 0.03 = 0.22
    /// triggers Think and leaves 0.22 % 0.2 = 0.02. m_aiBehavior must be set before the first call.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if(m_aiBehavior.currentSchedule != null &&
            (m_aiBehavior.currentSchedule.completed || m_aiBehavior.currentSchedule.failed))
        {
            Think();
        }
        else
        {
            m_thinkTime += Time.deltaTime;
            if (m_thinkTime > MAX_THINK_TIME)
            {
                Think();
                m_thinkTime %= MAX_THINK_TIME;
            }
        }

        m_aiBehavior.Update();

        UpdateFallUnderTerrain();
    }

    /// <summary>
    /// Recovers an agent that dropped below y = -10 by placing it at the sampled terrain height and
    /// teleporting NavAI there, so the two positions agree.
    /// </summary>
    void UpdateFallUnderTerrain()
    {
        if(position.y < -10f)
        {
            position = new Vector3(position.x, TerrainEditor.instance.terrain.SampleHeight(position), position.z);
            m_navAI.Teleport(position);
        }
    }

    /// <summary>
    /// Guarded by m_modelCreated. It finds the crowd prototype matching PrototypeType, instantiates
    /// it as a child at the agent's position, registers the instance with GPU Instancer and hands
    /// all of it to AgentAnimator.
    /// </summary>
    public void CreateModel()
    {
        if (m_modelCreated)
            return;

        m_modelCreated = true;

        m_gpuiCrowdManager = GameObject.Find("GPUI Crowd Manager").GetComponent<GPUICrowdManager>();

        GameObject goGPUICrowd = null;
        foreach (var proto in m_gpuiCrowdManager.prototypeList)
        {
            if (proto.prefabObject.name == m_prototypeType.ToString())
            {
                m_prototype = (GPUICrowdPrototype)proto;
                goGPUICrowd = proto.prefabObject;
                break;
            }
        }

        m_model = Instantiate(goGPUICrowd, transform.position, default(Quaternion), transform);
        m_crowdInstance = m_model.GetComponent<GPUICrowdPrefab>();
        GPUInstancer.GPUInstancerAPI.AddPrefabInstance(m_gpuiCrowdManager, m_crowdInstance);
        m_animator = GetComponent<AgentAnimator>();
        m_animator.Init(m_gpuiCrowdManager, m_prototype, m_crowdInstance, this);

        // The model already sits at the agent's origin, so only the z offset is applied in local
        // space.
        m_model.transform.localPosition = new Vector3(0f, 0f, m_modelZOffset);
    }

    /// <summary>
    /// Unregisters the instance from GPU Instancer before destroying the GameObject, and clears the
    /// flag so CreateModel can build a new model.
    /// </summary>
    public void DestroyModel()
    {
        if (m_modelCreated)
        {
            GPUInstancer.GPUInstancerAPI.RemovePrefabInstance(m_gpuiCrowdManager, m_crowdInstance);
            Destroy(m_model);
            m_crowdInstance = null;
            m_model = null;
            m_prototype = null;
            m_modelCreated = false;
        }
    }

    /// <summary>
    /// Does nothing without a GPU model. The ragdoll starts from the clip with the strictly largest
    /// of the four blend weights, at that clip's current time. Weights (0.2, 0.7, 0.1, 0) pick clip
    /// 1, and a tie with no single largest weight falls back to clip 0. The GPU model is destroyed
    /// afterwards.
    /// </summary>
    public void CreateRagdoll()
    {
        if (m_gpuiCrowdManager != null && m_modelCreated)
        {
            GPUIAnimationClipData animationClipData0 = m_crowdInstance.crowdAnimator.currentAnimationClipData[0];
            GPUIAnimationClipData animationClipData1 = m_crowdInstance.crowdAnimator.currentAnimationClipData[1];
            GPUIAnimationClipData animationClipData2 = m_crowdInstance.crowdAnimator.currentAnimationClipData[2];
            GPUIAnimationClipData animationClipData3 = m_crowdInstance.crowdAnimator.currentAnimationClipData[3];
            Vector4 animationClipDataWeights = m_crowdInstance.crowdAnimator.currentAnimationClipDataWeights;
            GPUIAnimationClipData animationClipData = animationClipData0;
            if (animationClipDataWeights.y > animationClipDataWeights.x && animationClipDataWeights.y > animationClipDataWeights.z && animationClipDataWeights.y > animationClipDataWeights.w)
            {
                animationClipData = animationClipData1;
            }
            if (animationClipDataWeights.z > animationClipDataWeights.x && animationClipDataWeights.z > animationClipDataWeights.y && animationClipDataWeights.z > animationClipDataWeights.w)
            {
                animationClipData = animationClipData2;
            }
            if (animationClipDataWeights.w > animationClipDataWeights.x && animationClipDataWeights.w > animationClipDataWeights.y && animationClipDataWeights.w > animationClipDataWeights.z)
            {
                animationClipData = animationClipData3;
            }
            float animationTime = GPUICrowdAPI.GetAnimationTime(m_crowdInstance, animationClipData.animationClip);

            m_ragdoll = Instantiate(m_ragdollPrefab).GetComponent<Ragdoll>();
            m_ragdoll.transform.position = transform.position;
            m_ragdoll.transform.rotation = transform.rotation;
            m_ragdoll.Init(m_lastDamageData, animationClipData.animationClip.name, animationTime, m_model.transform.localScale.x);
            DestroyModel();
        }
    }

    public virtual void EndMeleeAttack() { }
    public virtual void EndRangedAttack() { }

    public void PlayAnimation(AgentAnimationType animType, float startTime = -1f, float speed = 1f, float transitionTime = 0f)
    {
        if (!m_useGPUI)
            return;
        
        m_animator.PlayAnim(animType, startTime, speed, transitionTime);
    }

    /// <summary>
    /// The first blend update, with onRunStart, resets the blend to zero before the clip starts.
    /// The second steps the blend toward the velocity using the new animation's reference speed.
    /// </summary>
    public virtual void PlayWalkAnim()
    {
        if (m_useGPUI)
        {
            UpdateRunAnimBlend(true);
            m_animator.PlayWalkAnim(m_runAnimSpeedMul);
            UpdateRunAnimBlend();
        }
    }

    public virtual void PlayRunAnim()
    {
        if (m_useGPUI)
        {
            // Skipped while RUN already plays, so repeated calls do not restart the clip or reset
            // the blend.
            if (m_animator.currentAnim != AgentAnimationType.RUN)
            {
                UpdateRunAnimBlend(true);
                m_animator.PlayRunAnim(m_runAnimSpeedMul);
                UpdateRunAnimBlend();
            }
        }
        else
        {
            m_unityAnimator.SetBool("run", true);
        }
        
    }

    public void PlayStandAnim()
    {
        PlayAnimation(AgentAnimationType.STAND, 0f, 1f, 0.25f);
    }

    public virtual void StopRunAnim()
    {
        if(!m_useGPUI)
            m_unityAnimator.SetBool("run", false);
    }

    float m_targetRunAnimBlend;
    float m_currentRunAnimBlend;
    float m_runAnimBlendSpeed = 20f;
    /// <summary>
    /// The target blend is navigation speed over the reference speed, capped at 1, and 0 when NavAI
    /// cannot move. Each call moves the current value by deltaTime * 20 of the remaining gap.
    /// Running at speed 1.5 with reference 3 gives a target of 0.5; from 0 at deltaTime 0.016 the
    /// step is 0.5 * 0.016 * 20 = 0.16.
    /// </summary>
    public void UpdateRunAnimBlend(bool onRunStart = false)
    {
        if (!m_useGPUI)
            return;

        float moveSpeed = m_animator.currentAnim == AgentAnimationType.RUN ? m_runAnimMoveSpeed : m_walkAnimMoveSpeed;

        var navAI = m_navAI;
        // Next to a siege engine the blend follows the engine's velocity; the cast requires that
        // only Agent instances carry NEAR_SIEGE.
        if (HaveCondition(Conditions.NEAR_SIEGE))
            navAI = ((Agent)this).targetSiege.navAI;

        if (navAI.canMove)
        {
            m_targetRunAnimBlend = navAI.velocity.magnitude / moveSpeed;
            if (m_targetRunAnimBlend > 1f)
                m_targetRunAnimBlend = 1f;
        }
        else
        {
            m_targetRunAnimBlend = 0f;
        }


        if (onRunStart)
        {
            m_currentRunAnimBlend = 0f;
        }
        float diffRunAnimStep = (m_targetRunAnimBlend - m_currentRunAnimBlend) * Time.deltaTime * m_runAnimBlendSpeed;
        m_currentRunAnimBlend += diffRunAnimStep;

        // The blend is written while RUN or STAND plays or no transition is running, and weights
        // are refreshed only when UpdateXYBlendValue returns true.
        if(m_animator.currentAnim == AgentAnimationType.RUN || 
            m_animator.currentAnim == AgentAnimationType.STAND ||
            !m_animator.inTransition)
        {
            if (m_animator.UpdateXYBlendValue(m_currentRunAnimBlend))
                m_animator.SetAnimationWeights();
        }
    }

    float m_rotationSpeed = 7.5f;
    public void RotateTowards(Vector3 position, float speedMul = 1f)
    {
        Vector3 aim = position - transform.position;
        RotateTowardsAim(aim, speedMul);
    }
    /// <summary>
    /// Turns forward toward the aim in the horizontal plane by at most deltaTime * 7.5 * speedMul
    /// radians per call; at deltaTime 0.02 and speedMul 1 that is 0.15 radians.
    /// </summary>
    public void RotateTowardsAim(Vector3 aim, float speedMul = 1f)
    {
        Vector3 newAim = new Vector3(aim.x, 0f, aim.z);
        Vector3 rotatedForward = Vector3.RotateTowards(transform.forward, newAim, Time.deltaTime * m_rotationSpeed * speedMul, 0f);
        transform.rotation = Quaternion.LookRotation(rotatedForward);
    }

    /// <summary>
    /// Snaps at once, unlike RotateTowardsAim, and keeps the aim's vertical component.
    /// </summary>
    public void RotateToAim(Vector3 aim)
    {
        transform.rotation = Quaternion.LookRotation(aim);
    }


    public NavAI navAI { get { return m_navAI; } }
    public Ragdoll ragdoll { get { return m_ragdoll; } }
    public RVOController rvo { get => m_rvo; }
	public bool pathFound { get => HaveCondition(Conditions.PATH_FOUND); }
    public AgentAnimator animator { get => m_animator; }

    public SurfaceType surfaceType { get { return m_surfaceType; } }

    public virtual void DisableRVO()
    {
        m_rvo.enabled = false;
    }
    public virtual void EnableRVO()
    {
        m_rvo.enabled = true;
    }

    /// <summary>
    /// RVO switches together with NavAI movement, path searching and rotation, so a stopped agent
    /// also leaves local avoidance.
    /// </summary>
    public virtual void EnableNavAIMovement(bool flag)
    {
        // navAI
        if (flag)
        {
            EnableRVO();
        }
        else
        {
            DisableRVO();
        }
        m_navAI.canMove = flag;
        m_navAI.canSearch = flag;
        m_navAI.enableRotation = flag;
    }

    /// <summary>
    /// Lets the current schedule test whether the present conditions interrupt it, then picks a new
    /// schedule when none exists or the current one has ended. Main interruptions are consulted
    /// only when a previous schedule exists, and general selection runs only if they chose nothing.
    /// WORKER_INTERRUPT and ENEMY_BUILDING_CHANGED are cleared afterwards, so each causes one
    /// reselection.
    /// </summary>
    protected void BaseThink()
    {
        var agentChangeSchedule = m_aiBehavior.currentSchedule == null;

        if (!agentChangeSchedule)
        {
            if (m_aiBehavior.currentSchedule.Interups(m_conditions))
            {
                m_aiBehavior.currentSchedule.SetInterrupted(this);
            }
        }


        if (agentChangeSchedule || 
            m_aiBehavior.currentSchedule.completed || 
            m_aiBehavior.currentSchedule.failed ||
            m_aiBehavior.currentSchedule.interrupted)
        {
            m_aiBehavior.ReseNewScheduleSet();

            if(m_aiBehavior.currentSchedule != null)
            {
                m_aiBehavior.SelectNewScheduleFromMainInterruptions();
            }

            if (!m_aiBehavior.newScheduleSet)
            {
                m_aiBehavior.SelectNewSchedule();
            }

            RemoveCondition(Conditions.WORKER_INTERRUPT);
            RemoveCondition(Conditions.ENEMY_BUILDING_CHANGED);
        }
    }

    protected virtual void Think()
    {
        BaseThink();
    }

    /// <summary>
    /// The old behaviour exits its schedule and then itself before the new one is initialised with
    /// this agent.
    /// </summary>
    public void ChangeAIBehavior(BaseAIBehavior baseAIBehavior)
    {
        if(m_aiBehavior != null)
        {
            m_aiBehavior.ExitCurrentShedule(this);
            m_aiBehavior.OnExit();
        }

        m_aiBehavior = baseAIBehavior;
        m_aiBehavior.Init(this);
    }

    /// <summary>
    /// Death also ends the current schedule and exits the behaviour.
    /// </summary>
    protected override void Die()
    {
        base.Die();
        m_aiBehavior.ExitCurrentShedule(this);
        m_aiBehavior.OnExit();
    }

    public void DestroyNow()
    {
        DestroyModel();
        Destroy(gameObject);
    }

    public virtual void OnMoveCompleted() { }

    /// <summary>
    /// Clears PATH_FOUND until OnPathComplete succeeds and marks the move as needed. Without
    /// searchNow, the search waits for a later SearchPath call or NavAI's own searching.
    /// </summary>
    public virtual void SetTargetPos(Vector3 pos, bool searchNow = false)
    {
        m_navAI.destination = pos;
        RemoveCondition(Conditions.PATH_FOUND);
        AddCondition(Conditions.NEED_MOVE_TO_TARGET);
        if (searchNow)
            SearchPath();
    }

    public void EnableRVODensityBehavior(bool flag, float threshold = 0.5f)
    {
        m_navAI.rvoDensityBehavior.enabled = flag;
        if (flag)
        {
            m_navAI.rvoDensityBehavior.densityThreshold = threshold;
            m_navAI.rvoDensityBehavior.returnAfterBeingPushedAway = true;
        }

    }

    /// <summary>
    /// Failed paths still go to NavAI, but PATH_FOUND stays cleared, so pathFound reports false
    /// after an error.
    /// </summary>
    protected virtual void OnPathComplete(Path newPath)
    {
        if (newPath.error)
        {
            m_navAI._OnPathComplete(newPath);
            return;
        }

        m_navAI._OnPathComplete(newPath);

        AddCondition(Conditions.PATH_FOUND);
    }

    public void OnSomeMoveTaskExit()
    {
        StopInPosition();
    }

    public void SearchPath()
    {
        m_navAI.SearchPath();
    }

    /// <summary>
    /// Any value above MAX_THINK_TIME makes the next timed check in Update call Think.
    /// </summary>
    public void ThinkOnNextFrame()
    {
        m_thinkTime = 1.2f;
    }


    public void UpdateUseAutoRepath()
    {
        // Reads the virtual useAutoRepath, so a subclass override decides what reaches NavAI.
        m_navAI.useAutoRepath = useAutoRepath;
    }

    public void ShowSelection(bool flag)
    {
        if (m_selection)
        {
            m_selection.gameObject.SetActive(flag);
        }
    }



    public override GraphNode unitsGraphNode { get { return m_navAI.unitsGraphNode; } }
    public override GraphNode terrainGraphNode { get { return m_navAI.terrainGraphNode; } }

    /// <summary>
    /// Acts only during the day. A hungry agent takes 0.3% of max health as damage per call, and a
    /// fed one heals the same amount (0.6 for max health 200). The damage objects are created on
    /// the first daytime call.
    /// </summary>
    protected void UpdateHungry()
    {
        if (!SunAndMoon.instance.isDay)
            return;

        if(m_hungryDamageData == null)
        {
            m_hungryDD = ScriptableObject.CreateInstance<DamageDataSO>();
            m_hungryDamageData = new DamageData(null, m_hungryDD);
        }
        
        if (HaveCondition(Conditions.HUNGRY))
        {
            m_hungryDD.SetDamage(0.003f * maxHealth);
            TakeDamage(m_hungryDamageData);
        }
        else
        {
            if(!fullHealth)
                HealHP(0.003f * maxHealth);
        }
    }

    DamageDataSO m_hungryDD;
    DamageData m_hungryDamageData;

    public void HealHP(float val)
    {
        // Clamped to maxHealth: health 95, max 100 and a heal of 10 give 100.
        m_health = m_health + val > maxHealth ? maxHealth : m_health + val;
        OnHealthChanged();
    }

    public void EnableCollider(bool flag)
    {
        m_collider.enabled = flag;
    }

    protected override void OnDrawGizmosSelected()
    {
        base.OnDrawGizmosSelected();
    }

    /// <summary>
    /// Calls SetTargetPos to put the destination on the current position, then undoes its flags:
    /// the move need is cleared, the path dropped and PATH_FOUND set again.
    /// </summary>
    public void StopInPosition()
    {
        SetTargetPos(position);
        RemoveCondition(Conditions.NEED_MOVE_TO_TARGET);
        m_navAI.SetPath(null);
        AddCondition(Conditions.PATH_FOUND);
    }

    /// <summary>
    /// The setter pushes useAutoRepath into NavAI at once.
    /// </summary>
    public bool needAutoRepath
    {
        get { return m_needAutoRepath; }
        set { m_needAutoRepath = value; UpdateUseAutoRepath(); }
    }
    public virtual bool useAutoRepath
    {
        get { return m_needAutoRepath; }
    }

    public bool rvoDensityBehaviorEnabled { get => m_navAI.rvoDensityBehavior.enabled; }



    public virtual IconRendererObject iconRenderer { get { return m_iconRenderer; } }

    public GameGraphType mainGraphType { get => m_mainGraphType; }

    /// <summary>
    /// GROUND agents use the units graph node and every other graph type uses the terrain node;
    /// GetGraphNode makes the same choice for any type passed in.
    /// </summary>
    public GraphNode mainGraphNode
    {
        get
        {
            if (m_mainGraphType == GameGraphType.GROUND)
                return m_navAI.unitsGraphNode;
            return m_navAI.terrainGraphNode;
        }
    }

    public GraphNode GetGraphNode(GameGraphType graphType)
    {
        if(graphType == GameGraphType.GROUND)
            return m_navAI.unitsGraphNode;
        return m_navAI.terrainGraphNode;
    }

    public override float radius => m_navAI.radius;

    #region ISelectable
    void ISelectable.Highlight(bool val)
    {
        ShowSelection(val);
    }

    void ISelectable.Select()
    {
        MainGUI.instance.ShowUnitInfoGUI(this);
        // The selection sound plays only when one is assigned.
        m_onSelectedSFX?.Play(m_audioSource);
        OnSelected();
    }

    void ISelectable.Deselect()
    {
        OnDeselected();
    }

    bool ISelectable.DoAction()
    {
        return false;
    }

    /// <summary>
    /// Workers selected from their working place cannot be selected; any other agent can be.
    /// </summary>
    bool ISelectable.IsCanBeSelected()
    {
        bool result = true;
        if(this is WorkerAgent)
        {
            WorkerAgent workerTemp = (WorkerAgent)this;

            result = !workerTemp.selectFromWorkingPlace;
        }

        return result;
    }
    #endregion
}
