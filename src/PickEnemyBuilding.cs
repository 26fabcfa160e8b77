/*
 * Chooses an enemy building for an agent, starting from buildingToPickFrom. PickBuilding keeps up
 * to four live buildings that have a free near-building slot. With one, it picks that building at
 * once. With several, it starts a multi-target path search whose answer arrives later in
 * OnMultiPathFound. With none, and when the agent has a main target, a path to that target is
 * traced on a helper graph to find the wall it crosses. The buildings around that crossing are
 * then fed back to PickBuilding once. Update only reports the m_pathFound and m_pathFail flags,
 * which those steps set.
 */
using Pathfinding;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Action.Fsm;

public class PickEnemyBuilding : BaseTask
{
    /// <summary>
    /// Set by PickBuilding and the path callbacks and read by Update. Once a callback has run,
    /// m_pathFail is checked first.
    /// </summary>
    protected bool m_pathFound = false;
    protected bool m_pathFail = false;
    List<BaseBuilding> m_reachableBuildings;
    Dictionary<NearBuildingPosition, BaseBuilding> m_reachablePositions;
    /// <summary>
    /// Entry i is the building behind target i of the multi-target search, so OnMultiPathFound can
    /// map targetsFound[i] and vectorPaths[i] back to a building.
    /// </summary>
    List<BaseBuilding> m_searchTargets;
    protected BaseBuilding m_target;
    protected Dictionary<Vector3, BaseBuilding> targets;

    protected Agent m_agent;
    /// <summary>
    /// True only for the first PickBuilding after Enter. The wall-crossing fallback clears it
    /// before recursing, so the fallback runs at most once per Enter.
    /// </summary>
    bool m_tryFindPathThroughtWalls;
    /// <summary>
    /// Widens the search around a wall crossing beyond BASE_FIND_BUILDINGS_RADIUS. It grows by 5 on
    /// each PathFail, up to 240, and a successful pick sets it back to 0. Enter does not reset it.
    /// </summary>
    protected float m_additionalRadius;
    const float BASE_FIND_BUILDINGS_RADIUS = 6.0f;

    /// <summary>
    /// Static, so all instances share it. It is built on the first Enter with graphMask 1, which
    /// limits lookups to the first graph, and with tag checks off. It is used for nearest-node
    /// lookups in the wall-crossing trace.
    /// </summary>
    static NNConstraint cachedNNConstraint;

    private const int MAX_REACHABLE_BUILDINGS_CHECK = 4;

    public static PickEnemyBuilding Instance()
    {
        return new PickEnemyBuilding();
    }

    public override void Enter(BaseAgent baseAgent)
    {
        m_agent = baseAgent as Agent;

        m_tryFindPathThroughtWalls = true;
        if (cachedNNConstraint == null)
        {
            cachedNNConstraint = NNConstraint.Default;
            cachedNNConstraint.graphMask = 1;
            cachedNNConstraint.constrainTags = false;
        }
        PickBuilding(buildingToPickFrom);
    }

    void PickBuilding(List<BaseBuilding> buildingList)
    {
        // Everything is reset because the wall-crossing fallback calls this a second time within
        // the same Enter.
        m_pathFail = false;
        m_pathFound = false;
        m_reachableBuildings = new List<BaseBuilding>();
        m_reachablePositions = new Dictionary<NearBuildingPosition, BaseBuilding>();
        m_searchTargets = new List<BaseBuilding>();
        foreach (BaseBuilding building in buildingList)
        {
            if (building == null)
            {
                continue;
            }
            if (building.dead)
            {
                continue;
            }
            NearBuildingPosition pos = building.nearBuildingPositionsManager.GetFreeNearBuildingPositions(m_agent.nearBuildingPositionType, m_agent.mainGraphType, m_agent.mainGraphNode, true);
            if (pos != null)
            {
                m_reachableBuildings.Add(building);
                if (pos)
                {
                    m_reachablePositions.Add(pos, building);
                }

                // The cap keeps the multi-target search to at most four targets.
                if (m_reachableBuildings.Count >= MAX_REACHABLE_BUILDINGS_CHECK)
                {
                    break;
                }
            }
        }
        // With a single candidate no path search runs, so m_pathFound is set before Enter returns
        // and the first Update completes.
        if (m_reachableBuildings.Count == 1)
        {
            m_agent.SetEnemy(m_reachableBuildings[0]);
            m_pathFound = true;
            m_additionalRadius = 0;
        }
        else if (m_reachableBuildings.Count > 1)
        {
            Vector3[] targetPos = new Vector3[m_reachableBuildings.Count];
            for(int i = 0; i < m_reachableBuildings.Count; i++)
            {
                var building = m_reachableBuildings[i];
                // Each target is the units-graph node position of a free slot beside a building.
                // m_searchTargets is filled in the same loop and order.
                targetPos[i] = m_reachablePositions.ElementAt(i).Key.unitsGraphNodePosition;
                m_searchTargets.Add(building);
            }
            m_additionalRadius = 0;
            // The passed true asks for a path to every target, not just the nearest, and 1 is the
            // graph mask. Update returns NOT_COMPLETED until OnMultiPathFound runs.
            m_agent.closestEnemySeeker.StartMultiTargetPath(m_agent.position, targetPos, true, OnMultiPathFound, 1);
        }
        else if(m_reachableBuildings.Count == 0)
        {
            if (m_tryFindPathThroughtWalls && m_agent.HaveCondition(Conditions.ENEMY_HAVE_MAIN_TARGET))
            {
                // Searches on the helper graph with graph mask 2. The result goes to
                // OnPathToMainTargetFound.
                m_agent.buildingHelperGraphSeeker.StartPath(m_agent.position, m_agent.mainTarget.position, OnPathToMainTargetFound, 2);
            }
            else
            {
                PathFail();
            }
        }
    }

    void OnMultiPathFound(Path path)
    {
        if (path.error)
        {
            PathFail();
            return;
        }

        MultiTargetPath multiPath = (MultiTargetPath)path;

        Dictionary<BaseBuilding, List<Vector3>> shortestPaths = new Dictionary<BaseBuilding, List<Vector3>>(); //building and closest path
        for (int i = 0; i < m_searchTargets.Count; i++)
        {
            BaseBuilding building = m_searchTargets[i];
            // Buildings that died while the search ran are skipped, as are targets that were not
            // reached.
            if (multiPath.targetsFound[i] && building != null && !building.dead)
            {
                shortestPaths.Add(building, multiPath.vectorPaths[i]);
            }
        }
        if (shortestPaths.Count > 0)
        {
            // Paths are ranked by point count, not by world length, and the loop returns on its
            // first entry. For example, paths of 12 and 7 points pick the 7-point building.
            foreach (var kvp in shortestPaths.OrderBy(key => key.Value.Count)) //shortest wins
            {
                m_agent.SetEnemy(kvp.Key);
                m_pathFound = true;
                return;
            }
        }
        PathFail();
    }

    void OnPathToMainTargetFound(Path path)
    {
        // A path needs at least two points to form a segment to test.
        if (path.error || path.vectorPath.Count < 2)
        {
            PathFail();
            return;
        }
        // Samples every third path point. For 10 points, i takes the values 0, 3 and 6, testing
        // the segments 0–3, 3–6 and 6–9.
        int step = 3;
        // The scan state lives in fields, so it is cleared for each new path.
        buildingToCheck = null;
        prevNode = null;
        intersectionToCheck = new Vector2(float.NaN, float.NaN);
        findNextPointAfterBuilding = false;
        for (int i = 0; i < path.vectorPath.Count - step; i += step)
        {
            Vector3 posA = path.vectorPath[i];
            Vector3 posB = path.vectorPath[i + step];
            // Only posA decides the cell. The segment may leave that cell, so its neighbours and
            // then their neighbours are also tested, stopping at the first hit.
            MapCell currCell = Map.instance.GetCell(posA);
            Vector2 intersectionPos = new Vector2(float.NaN, float.NaN);

            List<MapCell> checkCells = new List<MapCell>();
            BaseBuilding buildingAtIntersection = FindIntersectionWithBuilding(currCell, posA, posB, out intersectionPos);
            checkCells.Add(currCell);
            if (buildingAtIntersection == null)
            {
                foreach (WallCreator wall in currCell.neighbors)
                {
                    checkCells.Add((MapCell)wall);
                    buildingAtIntersection = FindIntersectionWithBuilding((MapCell)wall, posA, posB, out intersectionPos);
                    if (buildingAtIntersection != null)
                    {
                        break;
                    }
                }
                if (buildingAtIntersection == null)
                {
                    foreach (WallCreator wall in currCell.neighbors)
                    {
                        foreach (WallCreator wall2 in wall.neighbors)
                        {
                            if (!checkCells.Contains(wall2))
                            {                                
                                checkCells.Add((MapCell)wall2);
                                buildingAtIntersection = FindIntersectionWithBuilding((MapCell)wall2, posA, posB, out intersectionPos);
                                if (buildingAtIntersection != null)
                                {
                                    break;
                                }
                            }
                        }
                        if (buildingAtIntersection != null)
                        {
                            break;
                        }
                    }
                }
            }
            // After a crossing, the first later sample point with no crossing decides whether the
            // wall truly blocks the way.
            if(findNextPointAfterBuilding)
            {
                if (buildingAtIntersection == null)
                {
                    Vector3 pathPos = path.vectorPath[i];

                    // If this point cannot be reached from the node before the wall, the scan
                    // stops and the remembered building is kept.
                    if (!PathUtilities.IsPathPossible(AstarPath.active.GetNearest(pathPos, cachedNNConstraint).node, prevNode))
                    {
                        break;
                    }

                    // The wall can be walked around, so the crossing is forgotten and the scan
                    // looks for the next one.
                    buildingToCheck = null;
                    intersectionToCheck.Set(float.NaN, float.NaN);
                    prevNode = null;
                    findNextPointAfterBuilding = false;
                }
            }
            else if (i > 0 && buildingAtIntersection != null && !float.IsNaN(intersectionPos.x))
            {
                // The check i > 0 is needed because the point before the crossing is read at i -
                // step.
                buildingToCheck = buildingAtIntersection;
                intersectionToCheck = intersectionPos;
                Vector3 prevPos = path.vectorPath[i - step]; //можно ли было не обходить здание, а пройти по краю

                prevNode = AstarPath.active.GetNearest(prevPos, cachedNNConstraint).node;
                bool havePossiblePath = false;
                foreach (var onWallPos in buildingToCheck.onWallPositionsList)
                {
                    if (PathUtilities.IsPathPossible(onWallPos.unitsGraphNode, prevNode))
                    {
                        havePossiblePath = true;
                        break;
                    }
                }
                

                // If no on-wall position of the crossed building can be reached from before it,
                // this building's surroundings are searched.
                if (!havePossiblePath)
                {
                    break;
                }
                
                findNextPointAfterBuilding = true;
            }
        }

        if (buildingToCheck != null && !float.IsNaN(intersectionToCheck.x))
        {
            // Turns the 2D crossing point into 3D and replaces its height with the terrain height
            // there. Buildings within 6 plus m_additionalRadius are then gathered, which is 11
            // after one earlier failure.
            Vector3 posOnWallGraph = HandyFunctions.XYtoXYZ(intersectionToCheck, 4.0f);
            posOnWallGraph.y = TerrainEditor.instance.terrain.SampleHeight(posOnWallGraph);
            var arr = Map.instance.GetBuildingsInRadius(posOnWallGraph, BASE_FIND_BUILDINGS_RADIUS + m_additionalRadius, m_agent.pickBuildingsWhenNoPathFilter);
            // Cleared before recursing, so an empty result ends in PathFail rather than another
            // trace.
            m_tryFindPathThroughtWalls = false;
            PickBuilding(arr);
        }
        else
        {
            PathFail();
        }
    }

    void PathFail()
    {
        m_agent.DisableBuildingsFindForSomeTime();
        m_pathFail = true;
        // The radius grows 0, 5, 10 and so on, capped at 240.
        m_additionalRadius += 5.0f;
        m_additionalRadius = Mathf.Min(m_additionalRadius, 240.0f);
    }

    /// <summary>
    /// Subclasses can override this to pick from a different list. By default it uses the buildings
    /// within the agent's agro radius.
    /// </summary>
    protected virtual List<BaseBuilding> buildingToPickFrom { get { return m_agent.enemyBuildingsInAgroRadius; } }

    BaseBuilding buildingToCheck;
    GraphNode prevNode;
    Vector2 intersectionToCheck;
    bool findNextPointAfterBuilding;
    /// <summary>
    /// Returns the building of the first alive segment in the cell whose line meets A→B, after each
    /// point is converted with XYZtoXY, and outputs that meeting point. Otherwise it returns null
    /// and leaves intersection as NaN.
    /// </summary>
    BaseBuilding FindIntersectionWithBuilding(MapCell cell, Vector3 A, Vector3 B, out Vector2 intersection)
    {
        intersection = new Vector2(float.NaN, float.NaN);
        var lineSegments = LineSegmentInCell.GetLineSegments(cell);
        if (lineSegments != null)
        {
            foreach (LineSegmentInCell intSeg in lineSegments)
            {
                if (intSeg.alive)
                {
                    intersection = HandyFunctions.LinesIntersectionOnlyInLine(
                        HandyFunctions.XYZtoXY(intSeg.start),
                        HandyFunctions.XYZtoXY(intSeg.end),
                        HandyFunctions.XYZtoXY(A), HandyFunctions.XYZtoXY(B));

                    if (!float.IsNaN(intersection.x))
                    {
                        return intSeg.building;
                    }
                }
            }
        }
        return null;
    }

    public override TaskStatus Update(BaseAgent baseAgent)
    {
        if (m_pathFail)
        {
            return TaskStatus.FAILED;
        }
        if (m_pathFound)
        {
            return TaskStatus.COMPLETED;
        }
        return TaskStatus.NOT_COMPLETED;
    }

    public override void Exit(BaseAgent baseAgent)
    {
        
    }
}
