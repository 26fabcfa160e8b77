/*
 * Scene singleton that creates an empty formation object, placed directly at the position and
 * sized for the given agent count.
 */
using UnityEngine;

public class FormationManager : MonoBehaviour
{
    private static FormationManager m_instance;

    public static FormationManager instance => m_instance;

    void OnEnable()
    {
        m_instance = this;
    }

    public Formation CreateFormation(int agentsCount, Vector3 position, bool useSmallTeleportation)
    {
        Formation formation = new GameObject("Formation").AddComponent<Formation>();
        formation.SetTarget(position, true);
        // A count of 0 or less still allows one agent.
        formation.SetMaxAgentsCount(Mathf.Max(agentsCount, 1));
        formation.useSmallTeleportation = useSmallTeleportation;
        return formation;
    }
}
