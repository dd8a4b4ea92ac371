// Stand-in for the phone's UI thread: Deployment.Current.Dispatcher is one thread that runs what is queued
// on it in order, with a SynchronizationContext there so that awaits in page code come back to it. What
// throws there is printed and kept (Dispatcher.Errors), as the phone's unhandled-exception event would see it.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        private readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        private readonly Thread _thread;
        private int _busy;

        /// <summary>What the UI thread's work threw, oldest first.</summary>
        public readonly List<Exception> Errors = new List<Exception>();

        internal Dispatcher()
        {
            _thread = new Thread(Run) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        /// <summary>When the UI thread last finished a piece of work.</summary>
        public DateTime LastActivity { get; private set; }

        public bool IsIdle { get { return _queue.Count == 0 && _busy == 0; } }

        public bool CheckAccess() { return Thread.CurrentThread == _thread; }

        public void BeginInvoke(Action a)
        {
            Interlocked.Increment(ref _busy);
            _queue.Add(a);
        }

        /// <summary>For the host: runs the function on the UI thread and waits for its result.</summary>
        public T Invoke<T>(Func<T> function)
        {
            if (CheckAccess()) return function();
            var done = new ManualResetEventSlim();
            T result = default(T);
            Exception error = null;
            BeginInvoke(() =>
            {
                try { result = function(); }
                catch (Exception e) { error = e; }
                finally { done.Set(); }
            });
            done.Wait();
            if (error != null) throw new InvalidOperationException("The UI thread's work failed", error);
            return result;
        }

        private void Run()
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext(this));
            foreach (var action in _queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    lock (Errors) { Errors.Add(e); }
                    Console.Error.WriteLine("Unhandled exception on the UI thread: " + e);
                }
                LastActivity = DateTime.UtcNow;
                Interlocked.Decrement(ref _busy);
            }
        }

        private class UiContext : SynchronizationContext
        {
            private readonly Dispatcher _dispatcher;

            public UiContext(Dispatcher dispatcher) { _dispatcher = dispatcher; }

            public override void Post(SendOrPostCallback d, object state) { _dispatcher.BeginInvoke(() => d(state)); }

            public override void Send(SendOrPostCallback d, object state) { _dispatcher.Invoke(() => { d(state); return 0; }); }

            public override SynchronizationContext CreateCopy() { return this; }
        }
    }
}

namespace System.Windows
{
    public class Deployment
    {
        private static readonly Deployment _current = new Deployment();

        public static Deployment Current { get { return _current; } }

        public Threading.Dispatcher Dispatcher { get; } = new Threading.Dispatcher();
    }
}
