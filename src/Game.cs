/*
 * Scene singleton that runs the day cycle and keeps the registry of agents and wild animals.
 * During the day, outside the main menu and with auto change on, Update counts time and switches
 * phase after m_dayTime seconds; nights end only through a NextPhase call. Each switch flips
 * SunAndMoon. Nightfall asks EnemyManager to spawn; daybreak asks it to prepare the next night and
 * check for a win.
 */
using UnityEngine;
using System.Collections.Generic;

public class Game : MonoBehaviour
{
    public static bool IN_MAIN_MENU;
    public static bool TUTORIAL_ENABLED;

    private static Game m_instance;

    [SerializeField]
    bool m_autoChangeDayNight = true;
    [SerializeField]
    float m_dayTime = 60f;
    [SerializeField]
    EnemyManager m_enemyManager;

    /// <summary>
    /// Seconds spent in the current day; reset on each switch.
    /// </summary>
    float m_phaseTime;
    List<Agent> m_agents = new List<Agent>();
    List<WildAnimal> m_animals = new List<WildAnimal>();

    public static Game instance => m_instance;
    public bool autoChangeDayNight { get { return m_autoChangeDayNight; } }

    void OnEnable()
    {
        m_instance = this;
    }

    void Start()
    {
        // Unity's object bool check skips a manager that is missing or destroyed.
        if (m_enemyManager)
            m_enemyManager.Init();
    }

    void Update()
    {
        if (IN_MAIN_MENU || !m_autoChangeDayNight || !SunAndMoon.instance.isDay)
            return;

        m_phaseTime += Time.deltaTime;
        // Strictly greater: with 60 seconds, the switch happens on the first frame past 60.
        if (m_phaseTime > m_dayTime)
            NextPhase(false);
    }

    /// <summary>
    /// Switches day and night. Nightfall sends the wave; daybreak prepares the next night and
    /// checks whether the last wave is over.
    /// </summary>
    public void NextPhase(bool byPlayer)
    {
        m_phaseTime = 0f;
        // The new phase is the opposite of the current one.
        bool isDay = !SunAndMoon.instance.isDay;
        SunAndMoon.instance.SetDay(isDay);
        Debug.Log((isDay ? "Day" : "Night") + " begins" + (byPlayer ? " (by player)" : ""));

        if (!isDay)
        {
            EnemyManager.instance.TrySpawnEnemy();
        }
        else
        {
            EnemyManager.instance.PrepareNextNight();
            EnemyManager.instance.CheckGameWin();
        }
    }

    public void AddAgent(Agent agent)
    {
        // Agents are registered once; animals have no duplicate check.
        if (!m_agents.Contains(agent))
            m_agents.Add(agent);
    }

    public void RemoveAgent(Agent agent)
    {
        m_agents.Remove(agent);
    }

    public void AddAnimal(WildAnimal animal)
    {
        m_animals.Add(animal);
    }

    public void RemoveAnimal(WildAnimal animal)
    {
        m_animals.Remove(animal);
    }

    public List<Agent> agents { get { return m_agents; } }
    public List<WildAnimal> animals { get { return m_animals; } }

    public List<Agent> GetAllEnemies()
    {
        // Dead enemies are included, unlike in HaveAliveEnemies.
        return m_agents.FindAll(x => x.faction == Factions.ORCS);
    }

    public bool HaveAliveEnemies()
    {
        return m_agents.Exists(x => x.faction == Factions.ORCS && !x.dead);
    }

    /// <summary>
    /// Agents of the faction within the radius on the ground plane, optionally only the living,
    /// optionally counting each agent's own radius.
    /// </summary>
    public List<Agent> GetAgentsInRadius2(Vector3 position, float radius, Factions faction, bool onlyAlive, bool addAgentRadius)
    {
        List<Agent> result = new List<Agent>();
        foreach (Agent agent in m_agents)
        {
            if (agent.faction != faction || (onlyAlive && agent.dead))
                continue;

            Vector3 delta = agent.position - position;
            delta.y = 0f;
            float maxDistance = addAgentRadius ? radius + agent.radius : radius;
            // With radius 5 and addAgentRadius, an agent of radius 1 at ground distance 5.8 is
            // included; without the flag it is not. Height is ignored.
            if (delta.magnitude <= maxDistance)
                result.Add(agent);
        }
        return result;
    }
}
