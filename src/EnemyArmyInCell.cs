/// <summary>
/// An army that gathers in a map cell.
/// </summary>
public class EnemyArmyInCell : EnemyArmy
{
    public EnemyArmyInCell(MapCell cell, float danger) : base(danger)
    {
        m_position = cell.position;
    }
}
