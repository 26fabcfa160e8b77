/*
 * Scene singleton for the main interface: holds the enemy GUI helper and remembers the agent whose
 * info was last shown, logging its name and health.
 */
using UnityEngine;

public class MainGUI : MonoBehaviour
{
    private static MainGUI m_instance;

    [SerializeField]
    EnemyGUI m_enemyGUI = new EnemyGUI();

    BaseAgent m_unitInfoAgent;

    public static MainGUI instance => m_instance;
    public EnemyGUI enemyGUI { get { return m_enemyGUI; } }
    public BaseAgent unitInfoAgent { get { return m_unitInfoAgent; } }

    void OnEnable()
    {
        m_instance = this;
    }

    public void ShowUnitInfoGUI(BaseAgent agent)
    {
        m_unitInfoAgent = agent;
        Debug.Log("Unit info: " + agent.name + ", health " + agent.health + "/" + agent.maxHealth);
    }
}
