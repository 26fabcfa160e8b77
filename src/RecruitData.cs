/// <summary>
/// A serializable record that holds a single agent type value.
/// </summary>
[System.Serializable]
public class RecruitData
{
    public AgentType type;
}
