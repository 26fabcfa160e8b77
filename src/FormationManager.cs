using UnityEngine;

public class FormationManager : MonoBehaviour
{
    static FormationManager s_instance;

    public static FormationManager instance { get { return s_instance; } }

    void OnEnable()
    {
        s_instance = this;
    }

    public Formation CreateFormation(int agentsCount, Vector3 position, bool useSmallTeleportation)
    {
        Formation formation = new GameObject("Formation").AddComponent<Formation>();
        formation.SetTarget(position, true);
        formation.SetMaxAgentsCount(Mathf.Max(agentsCount, 1));
        formation.useSmallTeleportation = useSmallTeleportation;
        return formation;
    }
}
