// Stand-in for the phone's background scheduling: ScheduledActionService keeps the app's periodic tasks
// (Add, Find, Remove, LaunchForTest) in the app's isolated storage, as the phone keeps them when the app
// closes; ScheduledTaskAgent is the base of the background agent, whose run ends with NotifyComplete (the
// host waits for it) and is recorded on the scheduled task of its name.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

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
        private const string FileName = "__ScheduledActions";
        private static readonly object Gate = new object();

        public static void Add(ScheduledAction action)
        {
            var task = (ScheduledTask)action;
            if (string.IsNullOrEmpty(task.Description))
            {
                throw new ArgumentException("A scheduled task needs a description");
            }
            lock (Gate)
            {
                var tasks = Load();
                tasks.Add(task.Name, task);
                Store(tasks);
            }
            action.IsScheduled = true;
        }

        public static ScheduledAction Find(string name)
        {
            ScheduledTask task;
            lock (Gate) { return Load().TryGetValue(name, out task) ? task : null; }
        }

        public static void Remove(string name)
        {
            lock (Gate)
            {
                var tasks = Load();
                if (!tasks.Remove(name)) throw new InvalidOperationException("No scheduled action " + name);
                Store(tasks);
            }
        }

        /// <summary>Records an agent's run on the scheduled task of its name, if one is scheduled.</summary>
        internal static void RecordRun(ScheduledTask run)
        {
            lock (Gate)
            {
                var tasks = Load();
                ScheduledTask task;
                if (!tasks.TryGetValue(run.Name, out task)) return;
                task.LastScheduledTime = run.LastScheduledTime;
                task.LastExitReason = run.LastExitReason;
                Store(tasks);
            }
        }

        private static Dictionary<string, ScheduledTask> Load()
        {
            var tasks = new Dictionary<string, ScheduledTask>();
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            if (!store.FileExists(FileName))
            {
                return tasks;
            }
            using (var reader = new StreamReader(store.OpenFile(FileName, FileMode.Open)))
            {
                foreach (var stored in JArray.Parse(reader.ReadToEnd()))
                {
                    tasks.Add((string)stored["Name"], new PeriodicTask((string)stored["Name"])
                    {
                        Description = (string)stored["Description"],
                        LastScheduledTime = (DateTime)stored["LastScheduledTime"],
                        LastExitReason = stored["LastExitReason"].ToObject<AgentExitReason>(),
                        IsScheduled = true
                    });
                }
            }
            return tasks;
        }

        private static void Store(Dictionary<string, ScheduledTask> tasks)
        {
            var stored = new JArray(tasks.Values.Select(task => new JObject
            {
                ["Name"] = task.Name,
                ["Description"] = task.Description,
                ["LastScheduledTime"] = task.LastScheduledTime,
                ["LastExitReason"] = task.LastExitReason.ToString()
            }));
            using (var writer = new StreamWriter(IsolatedStorageFile.GetUserStoreForApplication().CreateFile(FileName)))
            {
                writer.Write(stored.ToString());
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

        /// <summary>For the host: runs the agent for the task as the phone does, waits until it reports
        /// completion and records the run; false when it did not complete within the time given.</summary>
        public bool Run(ScheduledTask task, TimeSpan timeout)
        {
            task.LastScheduledTime = DateTime.Now;
            OnInvoke(task);
            var completed = _completed.Wait(timeout);
            task.LastExitReason = completed ? AgentExitReason.Completed : AgentExitReason.ExecutionTimeExceeded;
            ScheduledActionService.RecordRun(task);
            return completed;
        }
    }
}
