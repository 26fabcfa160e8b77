/// <summary>
/// The line settings shared by the squads of one enemy type.
/// </summary>
public class EnemyBattalion
{
    EnemyLineData m_data;

    public EnemyBattalion(EnemyLineData data)
    {
        m_data = data;
    }

    public EnemyLineData data { get { return m_data; } }
}
