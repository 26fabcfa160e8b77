/// <summary>
/// Unity layer numbers; GraphUpdater keeps only colliders on LAYER_WALKABLE_INT.
/// </summary>
public static class Consts
{
    public const int LAYER_BUILDINGS_COLLISIONS_INT = 9;
    public const int LAYER_DEBRIS_INT = 10;
    public const int LAYER_WALKABLE_INT = 11;
}
