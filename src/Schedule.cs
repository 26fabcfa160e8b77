/*
 * Drives its tasks in array order for one agent: Enter starts the first, and Update advances on
 * completion and ends the run on failure. The completed, failed and interrupted flags record how
 * the last run ended.
 */
using System.Collections.Generic;

/// <summary>
/// An ordered list of tasks run one after another, with the conditions it needs to be chosen and
/// the conditions that interrupt it.
/// </summary>
public class Schedule
{
    ScheduleId m_id;
    BaseTask[] m_tasks;
    HashSet<Conditions> m_needConditions;
    HashSet<Conditions> m_interruptConditions;

    int m_currentTask;
    bool m_running;
    bool m_completed;
    bool m_failed;
    bool m_interrupted;

    /// <summary>
    /// Enter starts tasks[0] without a check, so at least one task is needed.
    /// </summary>
    public Schedule(ScheduleId id, Conditions[] needConditions, Conditions[] interruptConditions, params BaseTask[] tasks)
    {
        m_id = id;
        m_needConditions = new HashSet<Conditions>(needConditions);
        m_interruptConditions = new HashSet<Conditions>(interruptConditions);
        m_tasks = tasks;
    }

    public ScheduleId id { get { return m_id; } }
    public BaseTask currentTask { get { return m_running ? m_tasks[m_currentTask] : null; } }
    public bool completed { get { return m_completed; } }
    public bool failed { get { return m_failed; } }
    public bool interrupted { get { return m_interrupted; } }

    public bool Fits(BaseAgent agent)
    {
        foreach (Conditions condition in m_needConditions)
        {
            if (!agent.HaveCondition(condition))
                return false;
        }
        return true;
    }

    public bool Interups(HashSet<Conditions> conditions)
    {
        // Only a running schedule interrupts; e.g. the interrupt set {DEAD, PUSHED_BACK} against
        // conditions {PUSHED_BACK} gives true.
        return m_running && m_interruptConditions.Overlaps(conditions);
    }

    public void Enter(BaseAgent agent)
    {
        m_completed = false;
        m_failed = false;
        m_interrupted = false;
        // Clearing the flags lets the same schedule object be entered again after any kind of
        // ending.
        m_currentTask = 0;
        m_running = true;
        m_tasks[0].Enter(agent);
    }

    public void Update(BaseAgent agent)
    {
        if (!m_running)
            return;

        BaseTask task = m_tasks[m_currentTask];
        TaskStatus status = task.Update(agent);
        if (status == TaskStatus.COMPLETED)
        {
            // OnCompleted comes before Exit, and the next task enters in the same Update; after
            // the last task, completed is set and running stops.
            task.OnCompleted(agent);
            task.Exit(agent);
            m_currentTask++;
            if (m_currentTask < m_tasks.Length)
            {
                m_tasks[m_currentTask].Enter(agent);
            }
            else
            {
                m_running = false;
                m_completed = true;
            }
        }
        else if (status == TaskStatus.FAILED)
        {
            task.OnFailed(agent);
            task.Exit(agent);
            m_running = false;
            m_failed = true;
        }
    }

    /// <summary>
    /// OnInterrupt comes before Exit, and neither runs on a schedule that is not running.
    /// </summary>
    public void SetInterrupted(BaseAgent agent)
    {
        if (m_running)
            m_tasks[m_currentTask].OnInterrupt(agent);
        Exit(agent);
    }

    /// <summary>
    /// Leaves the running task; the schedule counts as interrupted.
    /// </summary>
    public void Exit(BaseAgent agent)
    {
        // After a normal finish this does nothing, so completed or failed is not turned into
        // interrupted.
        if (!m_running)
            return;

        m_tasks[m_currentTask].Exit(agent);
        m_running = false;
        m_interrupted = true;
    }
}
