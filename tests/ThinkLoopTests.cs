/*
 * Drives a bare BaseAgent with a hand-built behavior whose tasks only log their callbacks, to
 * check the order in which the think loop runs a schedule's tasks. The checks are that tasks
 * enter, end and exit in order, that a finished schedule is chosen again, and that a newly raised
 * condition interrupts the running task before the next schedule starts.
 */
using System.Collections.Generic;
using Pathfinding;
using Pathfinding.RVO;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ThinkLoopTests
{
    /// <summary>
    /// Update always returns the status fixed at construction. Every lifecycle callback appends
    /// "name.Callback" to the shared log, so the exact call order can be compared.
    /// </summary>
    class LoggingTask : BaseTask
    {
        readonly string m_name;
        readonly List<string> m_log;
        readonly TaskStatus m_status;

        public LoggingTask(string name, List<string> log, TaskStatus status)
        {
            m_name = name;
            m_log = log;
            m_status = status;
        }

        public override void Enter(BaseAgent baseAgent) { m_log.Add(m_name + ".Enter"); }
        public override TaskStatus Update(BaseAgent baseAgent) { return m_status; }
        public override void Exit(BaseAgent baseAgent) { m_log.Add(m_name + ".Exit"); }
        public override void OnCompleted(BaseAgent baseAgent) { m_log.Add(m_name + ".OnCompleted"); }
        public override void OnFailed(BaseAgent baseAgent) { m_log.Add(m_name + ".OnFailed"); }
        public override void OnInterrupt(BaseAgent baseAgent) { m_log.Add(m_name + ".OnInterrupt"); }
    }

    /// <summary>
    /// Three schedules: push needs PUSHED_BACK, hold needs COMBAT_ALLARMED, and the idle schedule
    /// needs nothing. Hold and idle list PUSHED_BACK as their third argument. Idle runs "first",
    /// which completes at once, then "second", which ends with the status under test.
    /// </summary>
    class TestBehavior : BaseAIBehavior
    {
        public TestBehavior(List<string> log, TaskStatus endStatus)
        {
            AddSchedule(ScheduleId.PUSHED_BACK, new[] { Conditions.PUSHED_BACK }, new Conditions[0], new LoggingTask("push", log, TaskStatus.NOT_COMPLETED));
            AddSchedule(ScheduleId.COMBAT_STAND, new[] { Conditions.COMBAT_ALLARMED }, new[] { Conditions.PUSHED_BACK }, new LoggingTask("hold", log, TaskStatus.NOT_COMPLETED));
            AddSchedule(ScheduleId.IDLE, new Conditions[0], new[] { Conditions.PUSHED_BACK },
                new LoggingTask("first", log, TaskStatus.COMPLETED), new LoggingTask("second", log, endStatus));
        }
    }

    static BaseAgent CreateAgent(BaseAIBehavior behavior)
    {
        // The object stays inactive while NavAI, Seeker, RVOController and BaseAgent are added and
        // GPU instancing is turned off. Unity runs Awake only on activation, so the agent starts
        // up with everything in place.
        GameObject go = new GameObject("Agent");
        go.SetActive(false);
        go.AddComponent<NavAI>();
        go.AddComponent<Seeker>();
        go.AddComponent<RVOController>();
        BaseAgent agent = go.AddComponent<BaseAgent>();
        Engine.SetField(agent, "m_useGPUI", false);
        go.SetActive(true);
        agent.ChangeAIBehavior(behavior);
        return agent;
    }

    [Theory]
    [InlineData(TaskStatus.COMPLETED, "second.OnCompleted")]
    [InlineData(TaskStatus.FAILED, "second.OnFailed")]
    public void EndedScheduleIsChosenAgainAndInterruptionEndsRunningTask(TaskStatus endStatus, string endEvent)
    {
        Scene.Build();
        List<string> log = new List<string>();
        BaseAgent agent = CreateAgent(new TestBehavior(log, endStatus));

        for (int i = 0; i < 8; i++)
            Engine.Step(0.05f);
        // Only the first seven entries are compared because the idle schedule keeps cycling. After
        // "second" ends and exits, "first.Enter" shows the schedule was chosen again.
        Assert.Equal(new[] { "first.Enter", "first.OnCompleted", "first.Exit", "second.Enter", endEvent, "second.Exit", "first.Enter" }, log.GetRange(0, 7));

        // COMBAT_ALLARMED lets hold take over. The log is then cleared so that only the push
        // transition is compared.
        agent.AddCondition(Conditions.COMBAT_ALLARMED);
        for (int i = 0; i < 8; i++)
            Engine.Step(0.05f);
        log.Clear();
        agent.AddCondition(Conditions.PUSHED_BACK);
        for (int i = 0; i < 8; i++)
            Engine.Step(0.05f);
        // PUSHED_BACK must interrupt hold: OnInterrupt comes before Exit, and only then does push
        // enter.
        Assert.Equal(new[] { "hold.OnInterrupt", "hold.Exit", "push.Enter" }, log);
        Assert.Empty(Engine.exceptions);
    }
}
