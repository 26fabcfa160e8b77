/*
 * Runs night waves of enemies as a singleton, with a spawn start cell chosen among paths leading
 * to the player's captured area and wave danger taken from the wave number and a difficulty
 * multiplier. It creates EnemyArmy objects, updates them every frame and destroys each one once
 * all its lines are created. Spawning is deferred: TrySpawnEnemy caches the request, and
 * UpdateCreateEnemies calls SpawnEnemies once path searching is done and both hidden siege agents
 * report PATH_FOUND. When the danger calls for several cells, paths from neighbouring cells are
 * searched, and the danger is split only after every path callback arrives. Init must run first,
 * because it assigns the static instance and the difficulty settings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Init, not in Awake, so instance stays null until Init has run.
    /// </summary>
    private static EnemyManager m_instance;
    [SerializeField]
    private bool m_spawnEnemy;
    [SerializeField]
    private EnemyArmyData m_testGroup;
    [SerializeField]
    private EnemyManagerAgent m_hidenSiegeTowerAgent;
    [SerializeField]
    private EnemyManagerAgent m_hidenSiegeLadderAgent;
    [SerializeField]
    private bool useDebugAngle;
    [SerializeField]
    private Material m_borderFogMaterial;
    private Vector3 m_spawnPos;
    [SerializeField]
    private Transform m_helperTransform;
    [SerializeField]
    private GameObject m_enemyDirrection;
    [SerializeField]
    private GameObject m_targetForAttack;
    [SerializeField]
    private float m_nextAttackAngle;
    /// <summary>
    /// While set, FindDanger uses m_cachedWaveDanger instead of the formula value;
    /// SpawnEnemies(float, bool) stores the regular danger there before overwriting it.
    /// </summary>
    private bool m_tempWave;
    private float m_cachedWaveDanger;
    private float m_currEndNightTime;
    private MapCell m_startCell;
    /// <summary>
    /// Path length of the start cell when it was picked; UpdateFindStartCell repicks only if this
    /// changes.
    /// </summary>
    private int m_startCellPathLen;
    /// <summary>
    /// Static so other code can read them; true while any army remains, and the timer grows only
    /// during that time.
    /// </summary>
    public static bool IN_ENEMY_ARMY_SPAWN_PROCESS;
    public static float ARMY_SPAWN_FINISH_TIME;
    private bool m_inEnemiesCreating;
    private bool m_armiesCreated;
    private bool m_waitPathToArea;
    private float m_cachedDanger;
    private bool m_cachedTempWave;
    private bool m_needUpdateStartCell;
    /// <summary>
    /// Counts OnPathToCellFound callbacks; multi-cell creation starts when it equals the number of
    /// entries in m_distToNeighborCell.
    /// </summary>
    private int m_pathFinished;
    [SerializeField]
    private int m_maxEnemies = 10;
    [SerializeField]
    private List<EnemyLineData> m_linesData = new List<EnemyLineData>();
    [SerializeField]
    private List<EnemySpawnRules> m_enemyRules = new List<EnemySpawnRules>();
    [SerializeField]
    private List<GameObject> m_enemyAgents = new List<GameObject>();
    [Space(10f)]
    [SerializeField]
    private float m_radius = 80f;
    [SerializeField]
    private float debugAngle = 90f;
    [SerializeField]
    private float m_baseWaveDanger = 20f;
    [SerializeField]
    private float m_waveDanger = 20f;
    private List<GameObject> m_spawnedSquads = new List<GameObject>();
    [SerializeField]
    private float m_armySpeedWithSiege = 1f;
    [Space(10f)]
    private int m_minPathDistanceToPlayerArea = 2;
    [SerializeField]
    private float m_changeRateWaveCount = 5f;
    [SerializeField]
    private int m_wave = 1;
    [SerializeField]
    private int m_maxWave = -1;
    private List<EnemyArmy> m_armies = new List<EnemyArmy>();
    /// <summary>
    /// Seconds of a night with no living enemies before the phase is switched.
    /// </summary>
    private float m_maxEndNightDelay = 5f;
    private Vector3 m_nextSpawnPos = Vector3.zero;
    private float m_dangerMul = 1f;
    /// <summary>
    /// Neighbour cell mapped to the number of steps from it to the start cell; entries are 0 until
    /// that cell's path callback arrives.
    /// </summary>
    private Dictionary<MapCell, int> m_distToNeighborCell = new Dictionary<MapCell, int>();
    private List<Vector3> m_debugPoints = new List<Vector3>();

    private void Start()
    {
        Map.instance.capturedArea.onCaptureAreaIncreased += OnCaptureAreaIncreased;
    }

    private void OnCaptureAreaIncreased(MapCell cell)
    {
        // Only raises a flag; the recalculation is deferred to UpdateFindStartCell so it runs
        // outside spawning and after path searches finish.
        m_needUpdateStartCell = true;
    }

    public void Init()
    {
        m_instance = this;
        // Must come before FindDanger, because GetWaveDanger multiplies by m_dangerMul.
        UpdateSettings();
        FindDanger();
    }

    public void UpdateSettings()
    {
        // Each duration maps to the last wave; -1 means unlimited and disables CheckGameWin.
        // Values not listed keep the previous m_maxWave.
        switch (NewGameSettings.s_currentGameSettings.duration)
        {
            case GameDurationSetting.GD_10_DAYS:
                m_maxWave = 10;
                break;
            case GameDurationSetting.GD_15_DAYS:
                m_maxWave = 15;
                break;
            case GameDurationSetting.GD_20_DAYS:
                m_maxWave = 20;
                break;
            case GameDurationSetting.GD_25_DAYS:
                m_maxWave = 25;
                break;
            case GameDurationSetting.GD_30_DAYS:
                m_maxWave = 30;
                break;
            case GameDurationSetting.GD_UNLIMITED_DAYS:
                m_maxWave = -1;
                break;
        }
        // Scales every GetWaveDanger result, e.g. VETERAN turns a danger of 100 into 150.
        switch (NewGameSettings.s_currentGameSettings.combatDifficulty)
        {
            case CombatDifficulty.HAPPY_SHEEP:
                m_dangerMul = 0.25f;
                break;
            case CombatDifficulty.VILLAGER:
                m_dangerMul = 0.5f;
                break;
            case CombatDifficulty.RECRUIT:
                m_dangerMul = 0.75f;
                break;
            case CombatDifficulty.KNIGHT:
                m_dangerMul = 1f;
                break;
            case CombatDifficulty.VETERAN:
                m_dangerMul = 1.5f;
                break;
            case CombatDifficulty.HERO:
                m_dangerMul = 2f;
                break;
            case CombatDifficulty.KING:
                m_dangerMul = 3f;
                break;
            case CombatDifficulty.DIVINITY:
                m_dangerMul = 4f;
                break;
        }
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }

    public static EnemyManager instance => m_instance;

    private void Update()
    {
        if (Game.IN_MAIN_MENU)
            return;
        // Removing an army shifts later ones down, so the index is decremented to avoid skipping
        // the element that moved into this slot.
        for (int index = 0; index < m_armies.Count; ++index)
        {
            m_armies[index].Update();
            if (m_armies[index].AllLineCreated())
            {
                RemoveArmy(m_armies[index]);
                --index;
            }
        }
        // ARMY_SPAWN_FINISH_TIME is reset to 0 in SpawnEnemies(float, bool) and only grows while
        // armies exist.
        IN_ENEMY_ARMY_SPAWN_PROCESS = m_armies.Count != 0;
        if (IN_ENEMY_ARMY_SPAWN_PROCESS)
            ARMY_SPAWN_FINISH_TIME += Time.deltaTime;
        // Armies that stay incomplete after the first pass get a second Update call in the same
        // frame.
        for (int index = 0; index < m_armies.Count; ++index)
        {
            if (!m_armies[index].AllLineCreated())
                m_armies[index].Update();
        }
        UpdateCheckEnemies();
        UpdateCreateEnemies();
        UpdateFindStartCell();
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position, m_radius);
        if (useDebugAngle)
        {
            Gizmos.color = Color.green;
            // Converts the debug angle from degrees to radians for the Cos/Sin ray drawn in the XZ
            // plane.
            m_nextAttackAngle = debugAngle / 180f * Mathf.PI;
        }
        Gizmos.DrawRay(transform.position, new Vector3(Mathf.Cos(m_nextAttackAngle), 0f, Mathf.Sin(m_nextAttackAngle)) * m_radius);
    }

    private void OnDrawGizmos()
    {
        m_armies.ForEach(x => x.DrawGizmos());
        m_debugPoints.ForEach(x => Gizmos.DrawCube(x, Vector3.one * 0.4f));
    }

    private void UpdateFindStartCell()
    {
        // The flag is cleared before the path-length check, so one capture event leads to at most
        // one recheck.
        if (m_inEnemiesCreating || !m_needUpdateStartCell || !PathToPlayerArea.IsAllSearchingComplited())
            return;
        m_needUpdateStartCell = false;
        // Keeps the current start cell while its path length to the player area is unchanged.
        if (m_startCell != null && m_startCellPathLen == m_startCell.GetComponent<PathToPlayerArea>().pathLength)
            return;
        FindStartCell();
    }

    private void UpdateCheckEnemies()
    {
        // Counts only at night, with automatic day/night on, no spawn in progress and no living
        // enemies.
        if (SunAndMoon.instance.isDay || !Game.instance.autoChangeDayNight || m_inEnemiesCreating || Game.instance.HaveAliveEnemies())
            return;
        m_currEndNightTime += Time.deltaTime;
        // With the 5-second delay, the phase switches on the first frame where the accumulated
        // time exceeds 5; PrepareNextNight resets it.
        if (m_currEndNightTime <= m_maxEndNightDelay)
            return;
        Game.instance.NextPhase(false);
        if (Game.TUTORIAL_ENABLED && !TutorialCombat.STARTED)
            TutorialGUI.instance.SetStage(new TutorialCombat());
    }

    public void CheckGameWin()
    {
        // Wins only when a limit exists and the wave has passed it, e.g. with m_maxWave 10 the
        // stage is set once m_wave reaches 11.
        if (m_maxWave == -1 || m_wave <= m_maxWave)
            return;
        TutorialGUI.instance.SetStage(new TutorialGameWin());
    }

    public void PrepareNextNight()
    {
        ++m_wave;
        m_currEndNightTime = 0.0f;
        // Cleared before FindDanger so the new night uses the formula danger, not a cached
        // temporary one.
        m_tempWave = false;
        ClearArmies();
        FindStartCell();
        FindDanger();
        Debug.Log("wave >>> " + m_wave.ToString());
        Debug.Log("danger >>> " + m_waveDanger.ToString());
    }

    private void FindAngle()
    {
        // Draws a whole-degree angle from 0 to 359 up to 20 times, rejecting any within 30 degrees
        // of the previous angle; the twentieth draw is kept even if it is too close.
        int tries = 20;
        float angle;
        do
        {
            angle = UnityEngine.Random.Range(0, 360);
            --tries;
        }
        while (Mathf.Abs(Mathf.DeltaAngle(m_nextAttackAngle, angle)) < 30f && tries > 0);
        m_nextAttackAngle = angle;
        MainGUI.instance.enemyGUI.SetDirectionAngle(m_nextAttackAngle);
    }

    /// <summary>
    /// Walks from the main target, or from the map start cell's mass centre if there is none, in
    /// 4-unit steps along the attack direction. It stops when no cell is found or when it gets more
    /// than 45 units from the last captured cell passed; the radius is the distance from the target
    /// to the last cell reached.
    /// </summary>
    private void FindDistance()
    {
        m_debugPoints.Clear();
        MapCell lastCell;
        Vector3 targetPos;
        if (Map.instance.GetMainTarget() != null)
        {
            targetPos = Map.instance.GetMainTarget().position;
            lastCell = Map.instance.GetMainTarget().cell;
        }
        else
        {
            targetPos = Map.instance.startCell.massCenter;
            lastCell = Map.instance.startCell;
        }
        Vector3 position = targetPos;
        MapCell cell = lastCell;
        MapCell lastCapturedCell = cell;
        // Quaternion.Euler takes degrees, so the attack angle is used as degrees here.
        Vector3 direction = Quaternion.Euler(0f, -m_nextAttackAngle, 0f) * Vector3.right;
        while (true)
        {
            position += direction * 4f;
            cell = Map.instance.GetCellFirstCheckNeighboursAndSelf(cell, position, false);
            if (cell != null)
            {
                if (Map.instance.capturedArea.HaveCell(cell))
                    lastCapturedCell = cell;
                lastCell = cell;
                // Each step still within 45 units of captured ground is stored for the debug cubes
                // drawn in OnDrawGizmos.
                if (Vector3.Distance(lastCapturedCell.position, cell.position) <= 45f)
                    m_debugPoints.Add(position);
                else
                    break;
            }
            else
                break;
        }
        m_radius = (lastCell.position - targetPos).magnitude;
        MainGUI.instance.enemyGUI.SetDistance(m_radius);
    }

    private void FindDanger()
    {
        m_waveDanger = GetWaveDanger(m_wave);
        if (!m_tempWave)
            return;
        m_waveDanger = m_cachedWaveDanger;
    }

    private void FindStartCell()
    {
        // Prefers paths at the minimum distance; if fewer than three exist it adds those one step
        // longer, and if there are still none it falls back to blocked cells that allow enemy
        // spawning.
        List<PathToPlayerArea> areasWithDist = PathToPlayerArea.GetPathsWithDist(m_minPathDistanceToPlayerArea);
        if (areasWithDist.Count < 3)
            areasWithDist.AddRange(PathToPlayerArea.GetPathsWithDist(m_minPathDistanceToPlayerArea + 1));
        if (areasWithDist.Count == 0)
        {
            foreach (MapCell blockedCell in Map.instance.GetBlockedCells())
            {
                PathToPlayerArea area = blockedCell.GetComponent<PathToPlayerArea>();
                if (area.canBeEnemySpawner)
                    areasWithDist.Add(area);
            }
        }
        // Up to 20 random draws try to avoid reusing the previous start cell; with a single
        // candidate the same cell is kept.
        int tries = 20;
        MapCell mapCell;
        do
        {
            mapCell = areasWithDist[UnityEngine.Random.Range(0, areasWithDist.Count)].cell;
            --tries;
        }
        while (mapCell == m_startCell && tries > 0);
        m_startCell = mapCell;
        m_startCellPathLen = m_startCell.GetComponent<PathToPlayerArea>().pathLength;
        Map.instance.ShowAttackTorches();
    }

    /// <summary>
    /// With base 20 and multiplier 1, wave 1 gives sqrt(1000) + 20^1.55/200 ≈ 31.6 + 0.5 ≈ 32.1,
    /// and wave 10 gives sqrt(10000) + 200^1.55/200 ≈ 100 + 18.4 ≈ 118.4.
    /// </summary>
    public float GetWaveDanger(int wave)
    {
        return (Mathf.Sqrt(m_baseWaveDanger * wave * 50f) + Mathf.Pow(wave * m_baseWaveDanger, 1.55f) / 200f) * m_dangerMul;
    }

    /// <summary>
    /// Returns true as soon as any neighbour cell is inside the captured area.
    /// </summary>
    private bool NeighborInCupturedArea(MapCell cell)
    {
        foreach (WallCreator neighbor in cell.neighbors)
        {
            if (Map.instance.capturedArea.HaveCell(neighbor as MapCell))
                return true;
        }
        return false;
    }

    public void UpdateEnemyDirrectionHelperAngle(float angle)
    {
        // Both objects rotate about Y by the negated angle; the helper is turned a further 90
        // degrees.
        m_enemyDirrection.transform.eulerAngles = new Vector3(0f, -angle, 0f);
        m_helperTransform.transform.eulerAngles = new Vector3(0f, -angle - 90f, 0f);
    }

    public void UpdateEnemyDirrectionSize(float size)
    {
        m_enemyDirrection.transform.localScale = new Vector3(size, 1f, 1f);
    }

    /// <summary>
    /// Replaces all armies with a single EnemyArmy at the current danger, built from the given data
    /// or from m_testGroup.
    /// </summary>
    public void SpawnEnemies(EnemyArmyData data = null)
    {
        ClearArmies();
        m_armies.Add(new EnemyArmy(m_waveDanger));
        if (data)
            m_armies.ForEach(x => x.Create(data));
        else
            m_armies.ForEach(x => x.Create(enemyLineGroup));
    }

    public void TrySpawnEnemy()
    {
        TrySpawnEnemy(m_waveDanger, false);
    }

    /// <summary>
    /// Only records the request; the spawn happens later in UpdateCreateEnemies, once paths are
    /// ready.
    /// </summary>
    public void TrySpawnEnemy(float danger, bool tempWave = false)
    {
        m_inEnemiesCreating = true;
        m_armiesCreated = false;
        m_cachedDanger = danger;
        m_cachedTempWave = tempWave;
        if (PathToPlayerArea.IsAllSearchingComplited())
            FindTowerLadderPath(false);
        else
            m_waitPathToArea = true;
    }

    private void FindTowerLadderPath(bool needStartCell)
    {
        // Ensures a start cell exists, then both hidden siege agents search for walls from it;
        // UpdateCreateEnemies waits until both report PATH_FOUND.
        if (m_startCell == null)
            FindStartCell();
        hidenSiegeTowerAgent.TryFindWalls(m_startCell.position);
        hidenSiegeLadderAgent.TryFindWalls(m_startCell.position);
    }

    public void SpawnEnemies(float danger, bool tempWave = false)
    {
        ClearArmies();
        m_tempWave = tempWave;
        // The regular danger is saved before being overwritten, so FindDanger can use it while the
        // temporary wave is active.
        if (m_tempWave)
            m_cachedWaveDanger = m_waveDanger;
        m_waveDanger = danger;
        // A danger that needs one cell spawns directly in the start cell; otherwise neighbouring
        // cells are searched first and the army is built when their paths return.
        if (NeedCell() == 1)
            SpawnArmyInStartCell();
        else
            FindAllCells();
        IN_ENEMY_ARMY_SPAWN_PROCESS = true;
        ARMY_SPAWN_FINISH_TIME = 0.0f;
    }

    private void UpdateCreateEnemies()
    {
        if (!m_inEnemiesCreating)
            return;
        // Starts the siege path search that TrySpawnEnemy deferred because path searching was not
        // complete.
        if (m_waitPathToArea && PathToPlayerArea.IsAllSearchingComplited())
        {
            m_waitPathToArea = false;
            FindTowerLadderPath(true);
        }
        if (m_waitPathToArea || !hidenSiegeLadderAgent.HaveCondition(Conditions.PATH_FOUND) || !hidenSiegeTowerAgent.HaveCondition(Conditions.PATH_FOUND))
            return;
        // The cached request is cleared after use, and m_inEnemiesCreating is lowered so new
        // start-cell updates and end-of-night checks can run again.
        SpawnEnemies(m_cachedDanger, m_cachedTempWave);
        m_cachedDanger = 0.0f;
        m_cachedTempWave = false;
        m_inEnemiesCreating = false;
    }

    private void SpawnArmyInStartCell()
    {
        // The whole wave danger goes to one army in the start cell.
        m_armies.Add(new EnemyArmyInCell(m_startCell, m_waveDanger));
        m_armies.ForEach(x => x.Create(0.0f, 0.0f));
        m_armiesCreated = true;
    }

    private void FindAllCells()
    {
        // Takes neighbours of the start cell that can spawn enemies and are at least the minimum
        // distance from the player area, falling back to a minimum of 1. Each one searches a path
        // to the start cell and reports through OnPathToCellFound. If there are none, the whole
        // wave spawns in the start cell.
        m_pathFinished = 0;
        m_distToNeighborCell.Clear();
        List<PathToPlayerArea> forAttack = GetCellNeighboursForAttack(m_startCell, m_minPathDistanceToPlayerArea);
        if (forAttack.Count == 0)
            forAttack = GetCellNeighboursForAttack(m_startCell, 1);
        for (int index = 0; index < forAttack.Count; ++index)
        {
            forAttack[index].CalculatePathToCell(m_startCell);
            forAttack[index].onPathToChellFound += OnPathToCellFound;
            m_distToNeighborCell.Add(forAttack[index].GetComponent<MapCell>(), 0);
        }
        if (m_distToNeighborCell.Count != 0)
            return;
        SpawnArmyInStartCell();
    }

    public List<PathToPlayerArea> GetCellNeighboursForAttack(
      MapCell cell,
      int maxDistToPlayerArea)
    {
        // Keeps neighbours that allow enemy spawning and whose path length to the player area is
        // at least the given value.
        List<PathToPlayerArea> forAttack = new List<PathToPlayerArea>();
        List<WallCreator> neighbors = cell.neighbors;
        for (int index = 0; index < neighbors.Count; ++index)
        {
            PathToPlayerArea area = neighbors[index].GetComponent<PathToPlayerArea>();
            if (area.canBeEnemySpawner && area.pathLength >= maxDistToPlayerArea)
                forAttack.Add(area);
        }
        return forAttack;
    }

    private void OnPathToCellFound(List<MapCell> path)
    {
        // path[0] is the neighbour that searched, which is the dictionary key; path.Count - 1 is
        // its number of steps to the start cell.
        path[0].GetComponent<PathToPlayerArea>().onPathToChellFound -= OnPathToCellFound;
        m_distToNeighborCell[path[0]] = path.Count - 1;
        ++m_pathFinished;
        // Only the last callback to arrive builds the armies.
        if (m_distToNeighborCell.Count != m_pathFinished)
            return;
        CreateEnemiesInSeveralCells();
    }

    private void CreateEnemiesInSeveralCells()
    {
        // Only neighbours exactly one step from the start cell qualify. The cell count is NeedCell
        // clamped between 1 and the qualifying neighbours plus one, e.g. danger 7000 needs 3, but
        // with one qualifying neighbour the start cell and that neighbour each get 3500.
        List<MapCell> mapCellList = new List<MapCell>();
        foreach (KeyValuePair<MapCell, int> keyValuePair in m_distToNeighborCell)
        {
            if (keyValuePair.Value == 1)
                mapCellList.Add(keyValuePair.Key);
        }
        int cellCount = Mathf.Max(Mathf.Min(NeedCell(), mapCellList.Count + 1), 1);
        AddArmyInCell(m_startCell, m_waveDanger / cellCount);
        for (int index = 0; index < cellCount - 1; ++index)
        {
            // Picks without replacement, so no neighbour receives two armies.
            int cellIndex = UnityEngine.Random.Range(0, mapCellList.Count);
            AddArmyInCell(mapCellList[cellIndex], m_waveDanger / cellCount);
            mapCellList.RemoveAt(cellIndex);
        }
        m_armies.ForEach(x => x.Create(0f, 0f));
        m_armiesCreated = true;
    }

    private int NeedCell()
    {
        // One cell per started 3000 of danger, capped at 3: 2500 gives 1, 6001 gives 3, 12000 also
        // gives 3. A danger of 0 gives 0.
        int cells = Mathf.CeilToInt(m_waveDanger / 3000f);
        if (cells <= 3)
            return cells;
        return 3;
    }

    private void AddArmyInCell(MapCell cell, float danger)
    {
        m_armies.Add(new EnemyArmyInCell(cell, danger));
    }

    private void ClearArmies()
    {
        // Goes through RemoveArmy so each army's Destroy runs before it leaves the list.
        while (m_armies.Count > 0)
            RemoveArmy(m_armies[0]);
    }

    public EnemyLineData GetLineData(AgentType type)
    {
        // Returns a clone of the matching entry, so callers can change it without altering the
        // configured data.
        return Instantiate(m_linesData.Find(x => x.enemyType == type));
    }

    public List<EnemySpawnRules> GetRules(params AgentType[] types)
    {
        List<EnemySpawnRules> rules = new List<EnemySpawnRules>();
        for (int index = 0; index < types.Length; ++index)
            rules.Add(GetRule(types[index]));
        return rules;
    }

    public EnemySpawnRules GetRule(AgentType agent)
    {
        // Returns null when no rule has that type.
        return m_enemyRules.Find(x => x.type == agent);
    }

    public List<EnemySpawnRules> GetPossibleEnemyRules(Vector3 pos)
    {
        // Keeps rules whose minimum danger the current wave reaches; ladders and siege towers are
        // dropped unless the matching hidden agent reports an enemy building.
        List<EnemySpawnRules> list = m_enemyRules.FindAll(x => x.minWaveDanger <= m_waveDanger);
        if (!hidenSiegeLadderAgent.HaveCondition(Conditions.HAVE_ENEMY_BUILDING))
            list.RemoveAll(x => x.type == AgentType.LADDER);
        if (!hidenSiegeTowerAgent.HaveCondition(Conditions.HAVE_ENEMY_BUILDING))
            list.RemoveAll(x => x.type == AgentType.SIEGE_TOWER);
        return list;
    }

    public void CreateDebugAgent(
      AgentType type,
      int count,
      float spawnCircleRadius,
      Vector3 position)
    {
        m_spawnPos = position;
        GameObject agentPref = GetAgentPref(type);
        if (agentPref == null)
        {
            Debug.LogError("CreateDebugAgent: enemyPref == null!");
        }
        else
        {
            for (int index = 0; index < count; ++index)
            {
                GameObject agent = Instantiate(agentPref);
                agent.transform.position = m_spawnPos + HandyFunctions.RandomPosInCircleXZ(spawnCircleRadius);
            }
        }
    }

    public Agent CreateAgent(AgentType type, Vector3 pos)
    {
        return Instantiate(GetAgentPref(type), pos, new Quaternion()).GetComponent<Agent>();
    }

    private GameObject GetAgentPref(AgentType type)
    {
        // Returns the first prefab whose Agent has the requested type, or null.
        return m_enemyAgents.Find(x => x.GetComponent<Agent>().agentType == type);
    }

    public bool HaveAgentInPrefab(AgentType type)
    {
        return GetAgentPref(type) != null;
    }

    public float GetAgentRadius(AgentType type)
    {
        return GetAgentPref(type).GetComponent<Agent>().baseROVRadius;
    }

    public void ShowEnemyDirrection()
    {
        m_enemyDirrection.SetActive(true);
    }

    public void HideEnemyDirrection()
    {
        m_enemyDirrection.SetActive(false);
    }

    public void RemoveArmy(EnemyArmy army)
    {
        army.Destroy();
        m_armies.Remove(army);
    }

    public float GetNightTime()
    {
        // 30 seconds plus dangerCost / 15 for each living enemy, e.g. four enemies costing 30 each
        // give 38.
        float nightTime = 30f;
        foreach (Agent enemy in Game.instance.GetAllEnemies())
            nightTime += GetRule(enemy.agentType).dangerCost / 15;
        return nightTime;
    }

    public float waveDanger
    {
        get => m_waveDanger;
        set => m_waveDanger = value;
    }

    public float baseWaveDanger
    {
        get => m_baseWaveDanger;
        set => m_baseWaveDanger = value;
    }

    /// <summary>
    /// 18 units inside the attack radius.
    /// </summary>
    public float fogRadius => m_radius - 18f;

    public GameObject targetForAttack => m_targetForAttack;

    public Transform helperTransform => m_helperTransform;

    public EnemyArmyData enemyLineGroup => m_testGroup;

    public bool spawnEnemy => m_spawnEnemy;

    public int wave
    {
        get => m_wave;
        set => m_wave = value;
    }

    public int maxWave => m_maxWave;

    public float armySpeedWithSiege => m_armySpeedWithSiege;

    public float nextAttackAngle
    {
        get => m_nextAttackAngle;
        set => m_nextAttackAngle = value;
    }

    public float radius
    {
        get => m_radius;
        set => m_radius = value;
    }

    public EnemyManagerAgent hidenSiegeTowerAgent => m_hidenSiegeTowerAgent;

    public EnemyManagerAgent hidenSiegeLadderAgent => m_hidenSiegeLadderAgent;

    public int minPathDistanceToPlayerArea => m_minPathDistanceToPlayerArea;

    public MapCell startCell => m_startCell;

    private void OnDisable()
    {
        Map.instance.capturedArea.onCaptureAreaIncreased -= OnCaptureAreaIncreased;
    }

    public int maxEnemies => m_maxEnemies;

    /// <summary>
    /// True once creation has finished and every army has been removed after creating all its
    /// lines.
    /// </summary>
    public bool allArmiesSpawned => m_armiesCreated && m_armies.Count == 0;
}
