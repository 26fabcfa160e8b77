/// <summary>
/// Gives an enemy type its cost from the danger budget and the least wave danger it needs.
/// </summary>
[System.Serializable]
public class EnemySpawnRules
{
    public AgentType type;
    public float dangerCost;
    public float minWaveDanger;
}
