/// <summary>
/// Kinds of pathfinding graph the game distinguishes: ground and terrain.
/// </summary>
public enum GameGraphType
{
    GROUND,
    TERRAIN_GRAPH
}
