/*
 * Answers queries over one building's spots, using a list it shares with the caller rather than
 * copies. It gives a fresh random order, the first free spot of a type reachable from a node, and
 * whether any spot of a type is reachable. It also claims or releases every spot for one agent.
 */
using UnityEngine;
using Pathfinding;
using System.Collections.Generic;

/// <summary>
/// The spots around one building.
/// </summary>
public class NearBuildingPositionsManager
{
    List<NearBuildingPosition> m_positions;

    public NearBuildingPositionsManager(List<NearBuildingPosition> positions)
    {
        m_positions = positions;
    }

    /// <summary>
    /// A new random order on every read, so agents spread over the spots.
    /// </summary>
    public List<NearBuildingPosition> shuffledPositions
    {
        get
        {
            List<NearBuildingPosition> shuffled = new List<NearBuildingPosition>(m_positions);
            // A Fisher–Yates shuffle on a copy: each i swaps with a j drawn from 0 to i, as the
            // int Random.Range excludes its upper bound. With 3 spots, i=2 draws from 0–2, then
            // i=1 draws from 0–1.
            for (int i = shuffled.Count - 1; i > 0; i--)
            {
                int j = Random.Range(0, i + 1);
                NearBuildingPosition temp = shuffled[i];
                shuffled[i] = shuffled[j];
                shuffled[j] = temp;
            }
            return shuffled;
        }
    }

    /// <summary>
    /// Gives the first match in list order, not the nearest one; with checkPath false, the node is
    /// not used.
    /// </summary>
    public NearBuildingPosition GetFreeNearBuildingPositions(NearBuildingPositionType type, GameGraphType graphType, GraphNode node, bool checkPath)
    {
        foreach (NearBuildingPosition position in m_positions)
        {
            if (position.type == type && position.free && (!checkPath || PathUtilities.IsPathPossible(node, position.GetGraphNode(graphType))))
                return position;
        }
        return null;
    }

    public bool IsPathPossible(NearBuildingPositionType type, GameGraphType graphType, GraphNode node)
    {
        foreach (NearBuildingPosition position in m_positions)
        {
            if (position.type == type && PathUtilities.IsPathPossible(node, position.GetGraphNode(graphType)))
                return true;
        }
        return false;
    }

    public void SetMainAgentOfAllPositions(Agent agent)
    {
        foreach (NearBuildingPosition position in m_positions)
            position.SetMainAgent(agent, false);
    }

    public void ResetMainAgentOfAllPositions(Agent agent)
    {
        foreach (NearBuildingPosition position in m_positions)
            position.RemoveAgent(agent, false);
    }
}
