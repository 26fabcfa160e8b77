/*
 * Holds an agent's schedules in two ordered lists and picks the current one. The first schedule in
 * a list whose Fits check passes becomes current: the old one is exited before the new one is
 * entered. Main interruptions and ordinary schedules are chosen by separate calls, so the caller
 * decides which list to try. Update only forwards to the current schedule. newScheduleSet stays
 * true after a switch until ReseNewScheduleSet or OnExit clears it.
 */
using System.Collections.Generic;

/// <summary>
/// Chooses the agent's schedule: the first of the main interruptions that fits, else the first of
/// the schedules that fits.
/// </summary>
public class BaseAIBehavior
{
    protected BaseAgent m_agent;
    protected List<Schedule> m_mainInterruptions = new List<Schedule>();
    protected List<Schedule> m_schedules = new List<Schedule>();

    Schedule m_currentSchedule;
    bool m_newScheduleSet;

    public Schedule currentSchedule { get { return m_currentSchedule; } }
    public bool newScheduleSet { get { return m_newScheduleSet; } }

    public void Init(BaseAgent agent)
    {
        m_agent = agent;
        // Clearing the current schedule means nothing is exited on the first selection.
        m_currentSchedule = null;
    }

    public void Update()
    {
        if (m_currentSchedule != null)
            m_currentSchedule.Update(m_agent);
    }

    public void ReseNewScheduleSet()
    {
        m_newScheduleSet = false;
    }

    public void SelectNewSchedule()
    {
        SelectFrom(m_schedules);
    }

    public void SelectNewScheduleFromMainInterruptions()
    {
        SelectFrom(m_mainInterruptions);
    }

    void SelectFrom(List<Schedule> schedules)
    {
        // List order is priority; if nothing fits, the current schedule and the flag stay as they
        // were.
        foreach (Schedule schedule in schedules)
        {
            if (schedule.Fits(m_agent))
            {
                m_currentSchedule?.Exit(m_agent);
                m_currentSchedule = schedule;
                m_newScheduleSet = true;
                schedule.Enter(m_agent);
                return;
            }
        }
    }

    public void ExitCurrentShedule(BaseAgent agent)
    {
        m_currentSchedule?.Exit(agent);
    }

    /// <summary>
    /// The exited schedule stays current, so the next think looks at the main interruptions first.
    /// </summary>
    public void OnExit()
    {
        m_newScheduleSet = false;
    }

    protected void AddSchedule(ScheduleId id, Conditions[] needConditions, Conditions[] interruptConditions, params BaseTask[] tasks)
    {
        m_schedules.Add(new Schedule(id, needConditions, interruptConditions, tasks));
    }

    protected void AddMainInterruption(ScheduleId id, Conditions[] needConditions, Conditions[] interruptConditions, params BaseTask[] tasks)
    {
        m_mainInterruptions.Add(new Schedule(id, needConditions, interruptConditions, tasks));
    }
}
