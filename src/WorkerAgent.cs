using UnityEngine;

/// <summary>
/// A town worker: it wears the clothes of the workplace it is given, trains as a recruit in a
/// barrack's queue and hunts from a hunter's hut. It is never sent to fight.
/// </summary>
public class WorkerAgent : Agent
{
    [SerializeField]
    float m_recruitTrainingTime = 20f;

    BaseBuilding m_workPlace;
    RecruitData m_recruitData;
    float m_trainingTime;
    BaseBuilding m_builderTarget;
    bool m_canContinueRangedAttack = true;

    public BaseBuilding workPlace { get { return m_workPlace; } }
    public RecruitData recruitData { get { return m_recruitData; } }
    public BaseBuilding builderTarget { get { return m_builderTarget; } set { m_builderTarget = value; } }
    public bool canContinueRangedAttack { set { m_canContinueRangedAttack = value; } }
    public bool selectFromWorkingPlace { get { return m_workPlace != null && m_workPlace.workers.Contains(this); } }

    public override void Init()
    {
        base.Init();
        RemoveCondition(Conditions.CAN_UPDATE_CLOSEST_ENEMIES);
        RemoveCondition(Conditions.ATTACK_IF_ENEMIES_IN_AGRO_RADIUS);
        ChangeAIBehavior(new WorkerBehavior());
    }

    /// <summary>
    /// The worker walks to the workplace and changes clothes there; a recruit's data is the one the
    /// barrack has queued.
    /// </summary>
    public void SetWorkPlace(BaseBuilding workPlace, RecruitData recruitData = null)
    {
        LeaveWork();
        m_workPlace = workPlace;
        m_recruitData = recruitData;
        m_trainingTime = 0f;
        AddCondition(Conditions.WORKER_INTERRUPT);
    }

    public void ResetWork()
    {
        LeaveWork();
        BecomeWorker();
    }

    void LeaveWork()
    {
        if (m_workPlace != null)
            m_workPlace.SetWorkerInPlace(this, false);
        m_workPlace = null;
        m_recruitData = null;
        ResetEnemyObject();
        RemoveCondition(Conditions.WORKER_TRAINING);
        RemoveCondition(Conditions.ARCHER_RECRUIT);
        RemoveCondition(Conditions.HUNTER_WITH_MEAT);
    }

    public void ResetTrainingPlace()
    {
        ResetEnemyObject();
    }

    public bool IsWorkingBuildingDeadOrNull()
    {
        return m_workPlace == null || m_workPlace.dead;
    }

    public void MoveToPoint(Vector3 point)
    {
        SetTargetPos(point, true);
    }

    public void UpdateRecruitTraining()
    {
        m_trainingTime += Time.deltaTime;
        if (m_trainingTime < m_recruitTrainingTime)
            return;

        ((MilitaryBuilding)m_workPlace).RemoveRecruitFromQue(m_recruitData);
        Debug.Log(name + " finished training");
    }

    protected override void Think()
    {
        if (!dead && selectFromWorkingPlace && !m_workPlace.dead)
            UpdateWork();
        base.Think();
    }

    /// <summary>
    /// A hunter with no prey in attack radius, and no shot animal or meat pending, takes the closest
    /// wild animal as its prey; a queued recruit takes the barrack's training target. Either is
    /// walked to, and attacked once in attack radius.
    /// </summary>
    void UpdateWork()
    {
        MilitaryBuilding barrack = m_workPlace as MilitaryBuilding;
        TrainingTarget target = barrack != null ? barrack.GetComponentInChildren<TrainingTarget>() : null;
        if (m_workPlace.type == BuildingType.HUNTER_HUT && !HaveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS) &&
            !HaveCondition(Conditions.HUNTER_NEED_GO_TO_SHOT_ANIMAL) && !HaveCondition(Conditions.HUNTER_WITH_MEAT))
        {
            WildAnimal prey = ClosestAnimal();
            if (prey != null && prey != enemy)
                Debug.Log(name + " hunts " + prey.name);
            SetEnemy(prey);
        }
        else if (barrack != null && target != null && !HaveCondition(Conditions.WORKER_TRAINING) && barrack.HaveRecruitInQue(m_recruitData))
        {
            SetEnemy(target);
            AddCondition(Conditions.WORKER_TRAINING);
            if (barrack.type == BuildingType.BARRACK_RANGED)
                AddCondition(Conditions.ARCHER_RECRUIT);
            Debug.Log(name + " trains at " + barrack.name);
        }

        if (!EnemyDeadOrNull() && IsAgentInAttackRadius(enemy))
            AddCondition(Conditions.ENEMY_IN_ATTACK_RADIUS);
        else
            RemoveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS);

        // A prey in sight but out of shot is walked to.
        if (enemy is WildAnimal && !EnemyDeadOrNull() && !HaveCondition(Conditions.ENEMY_IN_ATTACK_RADIUS))
            AddCondition(Conditions.COMBAT_ALLARMED);
        else
            RemoveCondition(Conditions.COMBAT_ALLARMED);
    }

    WildAnimal ClosestAnimal()
    {
        WildAnimal closest = null;
        float closestDistance = m_agroRadius;
        foreach (WildAnimal animal in Game.instance.animals)
        {
            float distance = Vector3.Distance(position, animal.position);
            // Farm animals (Animal) are not prey.
            if (!animal.dead && !(animal is Animal) && distance <= closestDistance)
            {
                closest = animal;
                closestDistance = distance;
            }
        }
        return closest;
    }

    public void BecomeWorker() { Dress(PrototypeType.PEON); }
    public void BecomeBuilder() { Dress(PrototypeType.BUILDER); }
    public void BecomeLumberjack() { Dress(PrototypeType.LUMBERJACK); }
    public void BecomeWheetGatherer() { Dress(PrototypeType.WHEAT_GATHERER); }
    public void BecomeFarmer() { Dress(PrototypeType.FARMER); }
    public void BecomeGoldMiner() { Dress(PrototypeType.GOLD_MINER); }
    public void BecomeFisher() { Dress(PrototypeType.FISHER); }
    public void BecomePastor() { Dress(PrototypeType.PASTOR); }
    public void BecomeBartender() { Dress(PrototypeType.BARTENDER); }
    public void BecomeMiller() { Dress(PrototypeType.MILLER); }
    public void BecomeHunter() { Dress(PrototypeType.HUNTER); }
    public void BecomeHunterWithMeat() { Dress(PrototypeType.HUNTER_WITH_MEAT); }
    public void BecomeKnightBeginner() { Dress(PrototypeType.KNIGHT_BEGINNER); }
    public void BecomeKnight2HBeginner() { Dress(PrototypeType.KNIGHT2H_BEGINNER); }
    public void BecomeSpearmanBeginner() { Dress(PrototypeType.SPEARMAN_BEGINNER); }
    public void BecomeArcherBeginner() { Dress(PrototypeType.ARCHER_BEGINNER); }
    public void BecomeCityTrader() { Dress(PrototypeType.CITY_TRADER); }

    /// <summary>
    /// The clothes are the crowd prototype: a new one rebuilds the model.
    /// </summary>
    void Dress(PrototypeType type)
    {
        if (m_prototypeType == type)
            return;

        m_prototypeType = type;
        string role = type.ToString().Replace('_', ' ');
        Debug.Log(name + " becomes " + role[0] + role.Substring(1).ToLower());
        DestroyModel();
        if (m_useGPUI)
            CreateModel();
    }
}
