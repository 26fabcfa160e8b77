/*
 * Stores the shortest chain, in steps, of wall positions between two positions, found
 * breadth-first over their connections. The chain stays until the next Find or Reset. firstLadder
 * scans it from the start for the first position under a siege ladder.
 */
using System.Collections.Generic;

/// <summary>
/// The wall positions an agent walks through to reach its post on the walls.
/// </summary>
public class OnWallPath
{
    List<CharacterWallPosition> m_positions = new List<CharacterWallPosition>();

    public bool pathSet { get { return m_positions.Count > 0; } }

    public SiegeLadderBase firstLadder
    {
        get
        {
            foreach (CharacterWallPosition position in m_positions)
            {
                SiegeLadderBase ladder = position.GetComponentInParent<SiegeLadderBase>();
                if (ladder != null)
                    return ladder;
            }
            return null;
        }
    }

    /// <summary>
    /// Breadth-first over the positions' connections; false when the target cannot be reached.
    /// </summary>
    public bool Find(CharacterWallPosition from, CharacterWallPosition to)
    {
        Reset();
        Dictionary<CharacterWallPosition, CharacterWallPosition> cameFrom = new Dictionary<CharacterWallPosition, CharacterWallPosition>();
        Queue<CharacterWallPosition> open = new Queue<CharacterWallPosition>();
        // Mapping the start to null marks it as seen and stops the walk back when the chain is
        // built.
        cameFrom[from] = null;
        open.Enqueue(from);
        while (open.Count > 0)
        {
            CharacterWallPosition current = open.Dequeue();
            if (current == to)
            {
                // Walks parent links back from the target, inserting at the front so the list runs
                // from start to target; when from equals to, the chain holds one position.
                for (CharacterWallPosition step = current; step != null; step = cameFrom[step])
                    m_positions.Insert(0, step);
                return true;
            }

            foreach (CharacterWallPosition next in current.connections)
            {
                if (!cameFrom.ContainsKey(next))
                {
                    cameFrom[next] = current;
                    open.Enqueue(next);
                }
            }
        }
        return false;
    }

    public void Reset()
    {
        m_positions.Clear();
    }
}
