/// <summary>
/// Whether something stands on the ground or on a wall.
/// </summary>
public enum SurfaceType
{
    GROUND,
    WALL
}
