// Stand-in for the phone's background scheduling: ScheduledActionService keeps the app's periodic tasks
// (Add, Find, Remove, LaunchForTest); ScheduledTaskAgent is the base of the background agent, whose run
// ends with NotifyComplete (the host waits for it).
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Phone.Scheduler
{
    public enum AgentExitReason { None, Completed, Aborted, MemoryQuotaExceeded, ExecutionTimeExceeded, UnhandledException, Terminated, Other }

    public abstract class ScheduledAction
    {
        protected ScheduledAction(string name) { Name = name; }

        public string Name { get; private set; }
        public bool IsScheduled { get; internal set; }
    }

    public abstract class ScheduledTask : ScheduledAction
    {
        protected ScheduledTask(string name) : base(name) { }

        public string Description { get; set; }
        public DateTime LastScheduledTime { get; internal set; }
        public AgentExitReason LastExitReason { get; internal set; }
    }

    public class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name) : base(name) { }
    }

    public static class ScheduledActionService
    {
        private static readonly Dictionary<string, ScheduledAction> Actions = new Dictionary<string, ScheduledAction>();

        public static void Add(ScheduledAction action)
        {
            if (action is ScheduledTask && string.IsNullOrEmpty(((ScheduledTask)action).Description))
            {
                throw new ArgumentException("A scheduled task needs a description");
            }
            lock (Actions) { Actions.Add(action.Name, action); }
            action.IsScheduled = true;
        }

        public static ScheduledAction Find(string name)
        {
            ScheduledAction action;
            lock (Actions) { return Actions.TryGetValue(name, out action) ? action : null; }
        }

        public static void Remove(string name)
        {
            lock (Actions)
            {
                if (!Actions.Remove(name)) throw new InvalidOperationException("No scheduled action " + name);
            }
        }

        /// <summary>Asks for the task to run soon; the host runs agents when it is asked to.</summary>
        public static void LaunchForTest(string name, TimeSpan delay)
        {
            WindowsPhone.Recorded.Add("LaunchForTest", name);
        }
    }

    public abstract class ScheduledTaskAgent
    {
        private readonly ManualResetEventSlim _completed = new ManualResetEventSlim();

        protected abstract void OnInvoke(ScheduledTask task);

        protected void NotifyComplete() { _completed.Set(); }

        /// <summary>For the host: runs the agent for the task as the phone does and waits until it
        /// reports completion; false when it did not within the time given.</summary>
        public bool Run(ScheduledTask task, TimeSpan timeout)
        {
            task.LastScheduledTime = DateTime.Now;
            OnInvoke(task);
            var completed = _completed.Wait(timeout);
            task.LastExitReason = completed ? AgentExitReason.Completed : AgentExitReason.ExecutionTimeExceeded;
            return completed;
        }
    }
}
