using UnityEngine;

/// <summary>
/// The town's workers: a knight recruit at a barrack with a training target, a hunter at a hut by
/// its hunting ground, a lumberjack and a wheat gatherer. They are enabled with the rest of the
/// scene, after the archers.
/// </summary>
public partial class Scene
{
    public GameObject workerPrefab;
    public GameObject hunterPrefab;
    public MilitaryBuilding barrack;
    public BaseBuilding hunterHut;
    public WildAnimalSpawner huntingGround;
    public WorkerAgent recruit;
    public WorkerAgent hunter;

    public void BuildWorkers()
    {
        GameObject arrow = GameObject.CreatePrefab("Hunter arrow");
        arrow.AddComponent<BoxCollider>().size = Vector3.one * 0.1f;
        arrow.AddComponent<Rigidbody>();
        Add<Projectile>(arrow, "m_damageDataSO", Damage(12f));
        workerPrefab = AgentPrefab<WorkerAgent>("Worker", PrototypeType.PEON, "m_damageDataSO", Damage(5f), "m_recruitTrainingTime", 8f);
        hunterPrefab = AgentPrefab<WorkerAgent>("Hunter", PrototypeType.PEON, "m_agentType", AgentType.ARCHER, "m_combatType", AgentCombatType.RANGED_COMBAT,
            "m_agroRadius", 25f, "m_attackRadius", 8f, "m_arrowPrefab", arrow, "m_recruitTrainingTime", 8f);

        barrack = Barrack("Barrack", BuildingType.BARRACK_MELLEE, new Vector3(7f, 0f, -6f));
        RecruitData knight = new RecruitData { type = AgentType.KNIGHT };
        barrack.AddRecruitInQue(knight);
        recruit = Worker("Recruit 1", workerPrefab, new Vector3(-3f, 0f, -8f), barrack, knight);

        // The hunter's deer are its own, away from the forest's.
        GameObject ragdoll = GameObject.CreatePrefab("Roe deer ragdoll");
        ragdoll.AddComponent<Rigidbody>();
        ragdoll.AddComponent<Ragdoll>();
        WildAnimal deer = AnimalPrefab<WildAnimal>("Roe deer", AnimalType.DEER, true, ragdoll);
        huntingGround = Add<WildAnimalSpawner>(Make("Hunting ground", new Vector3(24f, 0f, 24f)), "m_animalPrefab", deer);
        hunterHut = Building<BaseBuilding>("Hunter hut", BuildingType.HUNTER_HUT, new Vector3(15f, 0f, 15f), new Vector3(3f, 3f, 3f), 100f);
        hunter = Worker("Hunter 1", hunterPrefab, new Vector3(18f, 0f, 18f), hunterHut);

        Vector3 size = new Vector3(4f, 3f, 4f);
        Worker("Worker 1", workerPrefab, new Vector3(-3f, 0f, -6f), Building<BaseBuilding>("Sawmill", BuildingType.SAWMILL, new Vector3(-7f, 0f, -6f), size, 100f));
        Worker("Worker 2", workerPrefab, new Vector3(2f, 0f, 7f), Building<BaseBuilding>("Wheat farm", BuildingType.FARM_WHEAT, new Vector3(7f, 0f, 7f), size, 100f));
    }

    /// <summary>
    /// A barrack with a training target in front of it, whose hits only play a sound.
    /// </summary>
    public MilitaryBuilding Barrack(string name, BuildingType type, Vector3 position)
    {
        MilitaryBuilding building = Building<MilitaryBuilding>(name, type, position, new Vector3(4f, 3f, 4f), 200f);
        GameObject dummy = Make("Training target", position + new Vector3(0f, 0f, 3.5f), building.transform);
        BoxCollider collider = dummy.AddComponent<BoxCollider>();
        collider.size = new Vector3(0.6f, 2f, 0.6f);
        collider.center = new Vector3(0f, 1f, 0f);
        SimpleAudioEvent hit = ScriptableObject.CreateInstance<SimpleAudioEvent>();
        hit.name = "Training target hit";
        Add<TrainingTarget>(dummy, "m_takeDamageSound", hit, "m_audioSource", Add<AudioSource>(dummy));
        return building;
    }

    /// <summary>
    /// A worker given its workplace, enabled at the next Activate.
    /// </summary>
    public WorkerAgent Worker(string name, GameObject prefab, Vector3 position, BaseBuilding workPlace, RecruitData recruitData = null)
    {
        prefab.SetActive(false);
        WorkerAgent worker = Object.Instantiate(prefab, position, Quaternion.identity).GetComponent<WorkerAgent>();
        worker.name = name;
        worker.SetWorkPlace(workPlace, recruitData);
        inactive.Add(worker.gameObject);
        return worker;
    }
}
