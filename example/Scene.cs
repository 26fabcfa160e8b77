/*
 * Assembles a playable town without a scene file. Build seeds Unity's random numbers, then runs
 * the build steps in a fixed order and calls Activate between them. Objects made through Make stay
 * inactive and are queued in inactive, so Add and Set can fill their serialized fields before
 * Unity runs their Awake and OnEnable; Activate then enables the whole queue at once. Later steps
 * read what earlier ones left in the shared fields: BuildTown needs map and astar, BuildCombat
 * needs wallPositions, and BuildWaves needs orcPrefab and the siege prefabs that BuildSieges put
 * in enemyPrefabs.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using GPUInstancer;
using GPUInstancer.CrowdAnimations;

/// <summary>
/// Builds in code what a scene file would hold in the editor: a walled town on a flat terrain,
/// with the game's managers, its grids and its map cells.
/// </summary>
public partial class Scene
{
    /// <summary>
    /// The map spans 120 units centred on the origin, so it runs from -60 to 60 on x and z; with
    /// 24-unit cells that gives a 5 by 5 grid.
    /// </summary>
    public const int MAP_SIZE = 120;
    public const float CELL_SIZE = 24f;
    /// <summary>
    /// Distance from the origin to each wall line: the walls stand 12 units out along each axis.
    /// </summary>
    public const float WALL_HALF_SIZE = 12f;

    public Terrain terrain;
    public AstarPath astar;
    public Map map;
    public Game game;
    public SunAndMoon sunAndMoon;
    public MainGUI mainGUI;
    public GPUICrowdManager crowdManager;
    public BaseBuilding castle;
    public List<MapCell> cells = new List<MapCell>();
    public List<BaseWallSegment> walls = new List<BaseWallSegment>();
    public List<CharacterWallPosition> wallPositions = new List<CharacterWallPosition>();
    /// <summary>
    /// Objects made since the last Activate; only Activate empties it.
    /// </summary>
    public List<GameObject> inactive = new List<GameObject>();

    /// <summary>
    /// A new object, inactive until Activate, so its fields can be filled before OnEnable runs.
    /// </summary>
    public GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
            go.transform.SetParent(parent);
        go.transform.position = position;
        // Objects made with new GameObject directly are not queued here, so Activate does not
        // touch them.
        inactive.Add(go);
        return go;
    }

    /// <summary>
    /// Adds the component and then fills it; on an inactive object Unity defers the component's
    /// Awake and OnEnable, so they see the filled fields.
    /// </summary>
    public static T Add<T>(GameObject go, params object[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        Set(component, fields);
        return component;
    }

    /// <summary>
    /// fields alternates a field name and its value, e.g. ("m_size", 24f), and each pair is handed
    /// to Engine.SetField. An odd count makes the last read of fields[i + 1] run past the end and
    /// throw, and a name that is not a string fails the cast.
    /// </summary>
    public static void Set(object target, params object[] fields)
    {
        for (int i = 0; i < fields.Length; i += 2)
            Engine.SetField(target, (string)fields[i], fields[i + 1]);
    }

    /// <summary>
    /// Enables queued objects in the order they were made, then clears the list so a later Activate
    /// only touches newer objects.
    /// </summary>
    public void Activate()
    {
        foreach (GameObject go in inactive)
            go.SetActive(true);
        inactive.Clear();
    }

    public static Scene Build()
    {
        // A fixed seed makes UnityEngine.Random give the same sequence on every build, so scatter
        // such as the miss in GetArrowShotForce repeats.
        Engine.Reset();
        UnityEngine.Random.InitState(7);
        Scene scene = new Scene();
        scene.BuildWorld();
        // The managers and map cells are switched on before any building is made.
        scene.Activate();
        scene.BuildTown();
        scene.Activate();
        scene.BuildAnimals(); scene.Activate();
        // Workers, combat, catapult, sieges and waves are enabled together at the end; BuildCombat
        // must follow BuildTown because it reads wallPositions, and BuildWaves must follow
        // BuildCombat and BuildSieges because it reads orcPrefab and enemyPrefabs.
        scene.BuildWorkers();
        scene.BuildCombat();
        scene.BuildCatapult();
        scene.BuildSieges();
        scene.BuildWaves();
        scene.Activate();
        return scene;
    }

    void BuildWorld()
    {
        terrain = Add<Terrain>(Make("Terrain", Vector3.zero));
        Add<TerrainEditor>(Make("TerrainEditor", Vector3.zero), "m_terrain", terrain);

        // Made active at once, outside the inactive queue, so its graphs exist when BuildTown
        // links nodes.
        GameObject astarObject = new GameObject("A*");
        astar = astarObject.AddComponent<AstarPath>();
        // Three grid graphs made with the same size arguments; a Seeker's graphMask is a bit mask
        // over them, so the masks 1, 2 and 4 used in this scene pick the first, second and third
        // graph.
        for (int i = 0; i < 3; i++)
            astar.AddGridGraph(MAP_SIZE, MAP_SIZE, 1f, Vector3.zero);

        // An orthographic size of 30 is half the view height, so the camera shows 60 units
        // vertically, and aspect 1 makes it as wide.
        Camera camera = Add<Camera>(Make("Main Camera", new Vector3(0f, 40f, 0f)), "orthographicSize", 30f, "aspect", 1f);
        Add<MyCamera>(Make("MyCamera", Vector3.zero), "m_camera", camera);

        sunAndMoon = Add<SunAndMoon>(Make("SunAndMoon", Vector3.zero));
        mainGUI = Add<MainGUI>(Make("MainGUI", Vector3.zero));
        Add<TutorialGUI>(Make("TutorialGUI", Vector3.zero));
        Add<FXManager>(Make("FXManager", Vector3.zero), "m_fxPrefab", GameObject.CreatePrefab("FX"));
        AudioSource worldSource = Add<AudioSource>(Make("WorldAudio", Vector3.zero));
        Add<AudioEventsManager>(Make("AudioEventsManager", Vector3.zero), "m_worldSource", worldSource);
        Add<OnWallPositionsManager>(Make("OnWallPositionsManager", Vector3.zero));
        Add<FormationManager>(Make("FormationManager", Vector3.zero));

        GameObject crowd = Make("GPUI Crowd Manager", Vector3.zero);
        crowdManager = Add<GPUICrowdManager>(crowd);
        // One crowd prototype per PrototypeType value, in enum order.
        foreach (PrototypeType type in System.Enum.GetValues(typeof(PrototypeType)))
            crowdManager.prototypeList.Add(CrowdPrototype(type.ToString()));

        BuildCells();
        game = Add<Game>(Make("Game", Vector3.zero), "m_dayTime", 15f);
    }

    /// <summary>
    /// A blank crowd prototype with one clip a animation type.
    /// </summary>
    static GPUICrowdPrototype CrowdPrototype(string name)
    {
        GameObject model = GameObject.CreatePrefab(name);
        GPUICrowdPrototype prototype = ScriptableObject.CreateInstance<GPUICrowdPrototype>();
        prototype.name = name;
        prototype.prefabObject = model;
        // The prefab and the prototype point at each other.
        model.AddComponent<GPUICrowdPrefab>().prefabPrototype = prototype;
        // One clip per AgentAnimationType value; the two attack clips get 0.6 where every other
        // clip gets 1.
        foreach (AgentAnimationType type in System.Enum.GetValues(typeof(AgentAnimationType)))
            prototype.clips.Add(new AnimationClip(type.ToString(), type == AgentAnimationType.MELEE_ATTACK || type == AgentAnimationType.RANGED_ATTACK ? 0.6f : 1f));
        return prototype;
    }

    void BuildCells()
    {
        GameObject mapObject = Make("Map", Vector3.zero);
        // (int)(120 / 24) is 5, so the grid is 5 by 5, 25 cells; a size that did not divide evenly
        // would drop the remainder.
        int count = (int)(MAP_SIZE / CELL_SIZE);
        MapCell[,] grid = new MapCell[count, count];
        for (int x = 0; x < count; x++)
        {
            for (int z = 0; z < count; z++)
            {
                // Cell centres sit half a cell in from the edge: x of 0 gives 0.5 * 24 - 60 = -48
                // and x of 2 gives 0, so centres fall at -48, -24, 0, 24 and 48.
                Vector3 center = new Vector3((x + 0.5f) * CELL_SIZE - MAP_SIZE / 2f, 0f, (z + 0.5f) * CELL_SIZE - MAP_SIZE / 2f);
                GameObject cellObject = Make("Cell " + x + "," + z, center);
                grid[x, z] = Add<MapCell>(cellObject, "m_size", CELL_SIZE);
                Add<PathToPlayerArea>(cellObject);
                cells.Add(grid[x, z]);
            }
        }
        // Links each cell to up to four edge neighbours, in the order -x, +x, -z, +z; a corner
        // cell gets 2, an edge cell 3, an inner cell 4, and diagonals are never linked.
        for (int x = 0; x < count; x++)
        {
            for (int z = 0; z < count; z++)
            {
                if (x > 0) grid[x, z].neighbors.Add(grid[x - 1, z]);
                if (x < count - 1) grid[x, z].neighbors.Add(grid[x + 1, z]);
                if (z > 0) grid[x, z].neighbors.Add(grid[x, z - 1]);
                if (z < count - 1) grid[x, z].neighbors.Add(grid[x, z + 1]);
            }
        }

        CapturedArea capturedArea = new CapturedArea();
        // grid[2, 2] is the cell centred on the origin. The captured area is handed to the map
        // first and filled afterwards.
        map = Add<Map>(mapObject, "m_cells", cells, "m_startCell", grid[count / 2, count / 2], "m_capturedArea", capturedArea);
        foreach (MapCell cell in cells)
        {
            // Strictly inside one cell size of the origin on both axes; the nearest other centres
            // are at 24, which fails the < test, so only the centre cell is captured.
            if (Mathf.Abs(cell.position.x) < CELL_SIZE && Mathf.Abs(cell.position.z) < CELL_SIZE)
                capturedArea.AddCell(cell);
        }
    }

    void BuildTown()
    {
        // The castle stands on the origin, 6 units on each side with 400 health, and is set as the
        // map's m_mainTarget.
        castle = Building<BaseBuilding>("Castle", BuildingType.CASTLE, Vector3.zero, new Vector3(6f, 6f, 6f), 400f);
        Set(map, "m_mainTarget", castle);

        int index = 0;
        // Sides are walked in the order +z, -z, +x, -x, so walls 0-2 face +z, 3-5 face -z, 6-8
        // face +x and 9-11 face -x, and each side's nine wall-top places land in wallPositions as
        // one block.
        foreach (Vector3 side in new[] { Vector3.forward, Vector3.back, Vector3.right, Vector3.left })
        {
            // LookRotation turns the wall's local +z outward and its local x along the side.
            Quaternion rotation = Quaternion.LookRotation(side);
            // Reset for each side, so places chain along one side but not round the corners.
            CharacterWallPosition previous = null;
            for (int i = -1; i <= 1; i++)
            {
                // Three walls per side, centred 8 apart along it: on the +z side at x = -8, 0 and
                // 8 with z = 12. Each is 9 wide, so neighbours overlap by one unit.
                Vector3 center = side * WALL_HALF_SIZE + rotation * new Vector3(i * 8f, 0f, 0f);
                BaseWallSegment wall = Building<BaseWallSegment>("Wall " + index++, BuildingType.STONE_WALL, center, new Vector3(9f, 3f, 1f), 150f, rotation);
                walls.Add(wall);
                // Passing the last place of the previous wall joins the walls' walkways into one
                // chain.
                previous = WallPositions(wall, previous);
                // A stair inside the town leads up to the side's walkway.
                if (i == -1)
                    astar.graphs[0].AddConnection(astar.graphs[0].GetNode(previous.position - side * 1.5f), previous.unitsGraphNode);
            }
        }
    }

    /// <summary>
    /// Places on top of a wall, each joined to the one before it, along the side of the town.
    /// </summary>
    CharacterWallPosition WallPositions(BaseWallSegment wall, CharacterWallPosition previous)
    {
        List<CharacterWallPosition> positions = new List<CharacterWallPosition>();
        for (int i = -1; i <= 1; i++)
        {
            // Three places per wall at local x -3, 0 and 3, 3 units up and parented to the wall;
            // on the first +z wall that is world (-11, 3, 12), (-8, 3, 12) and (-5, 3, 12).
            GameObject place = Make(wall.name + " top", wall.transform.TransformPoint(new Vector3(i * 3f, 3f, 0f)), wall.transform);
            CharacterWallPosition position = Add<CharacterWallPosition>(place, "m_building", wall);
            // Links go both ways, and a wall's first place links to the last place of the wall
            // before it.
            if (previous != null)
            {
                position.connections.Add(previous);
                previous.connections.Add(position);
            }
            positions.Add(position);
            previous = position;
        }
        // The wall keeps only its own three places, while wallPositions gathers every wall's
        // places in build order.
        Set(wall, "m_onWallPositions", positions);
        wallPositions.AddRange(positions);
        // The last place is returned so the next wall can chain on, and BuildTown starts its stair
        // from it.
        return previous;
    }

    /// <summary>
    /// A building with spots for attackers along each side of its footprint.
    /// </summary>
    public T Building<T>(string name, BuildingType type, Vector3 position, Vector3 size, float health, Quaternion? rotation = null) where T : BaseBuilding
    {
        GameObject go = Make(name, position);
        // A null rotation means identity.
        go.transform.rotation = rotation ?? Quaternion.identity;
        go.layer = Consts.LAYER_BUILDINGS_COLLISIONS_INT;
        BoxCollider collider = go.AddComponent<BoxCollider>();
        collider.size = size;
        // Raising the centre by half the height puts the box's base on the object's pivot, at
        // ground level.
        collider.center = new Vector3(0f, size.y / 2f, 0f);

        List<NearBuildingPosition> positions = new List<NearBuildingPosition>();
        // Agent spots run every 2 units along local x, 1 unit in from each end, and 1 unit out
        // from the front and back faces. The 6-wide castle gets x of -2, 0 and 2, so 6 spots; a
        // 9-wide wall gets -3.5, -1.5, 0.5 and 2.5, so 8; the 2-wide farm gets only x of 0, so 2.
        for (float x = -size.x / 2f + 1f; x <= size.x / 2f - 1f; x += 2f)
        {
            foreach (float z in new[] { -size.z / 2f - 1f, size.z / 2f + 1f })
            {
                GameObject spot = Make(name + " spot", go.transform.TransformPoint(new Vector3(x, 0f, z)), go.transform);
                positions.Add(Add<NearBuildingPosition>(spot, "m_type", NearBuildingPositionType.AGENT));
            }
        }
        // Only walls get siege spots: one per siege type, all three at one point 1.5 units past
        // the front face, which LookRotation turned away from the origin.
        if (typeof(T) == typeof(BaseWallSegment))
        {
            foreach (NearBuildingPositionType siegeType in new[] { NearBuildingPositionType.LADDER, NearBuildingPositionType.SIEGE_TOWER, NearBuildingPositionType.RAM })
            {
                GameObject spot = Make(name + " " + siegeType + " spot", go.transform.TransformPoint(new Vector3(0f, 0f, size.z / 2f + 1.5f)), go.transform);
                positions.Add(Add<NearBuildingPosition>(spot, "m_type", siegeType));
            }
        }
        // The spots exist before the building component is added, so the building receives its
        // full list in the same Set.
        return Add<T>(go, "m_type", type, "m_size", size, "m_maxHealth", health, "m_nearBuildingPositions", positions);
    }
}
