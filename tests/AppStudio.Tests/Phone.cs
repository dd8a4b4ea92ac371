using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Controls;
using WindowsPhone;
using Xunit;

namespace AppStudio.Tests
{
    /// <summary>The phone's part for the tests, as stubs/PhoneHost does it: one App on the UI thread, its frame.</summary>
    public static class Phone
    {
        private static PhoneApplicationFrame _frame;

        public static PhoneApplicationFrame Frame
        {
            get
            {
                lock (typeof(Phone))
                {
                    if (_frame == null) Start();
                    return _frame;
                }
            }
        }

        /// <summary>Starts the app anew, as the phone does from a tile or a toast: a new App, an empty frame.</summary>
        public static void Start()
        {
            IsolatedStorageFile.GetUserStoreForApplication().CreateDirectory("Shared/ShellContent");
            _frame = UI(() => { new App(); return App.RootFrame; });
        }

        public static IsolatedStorageSettings Settings { get { return IsolatedStorageSettings.ApplicationSettings; } }

        /// <summary>Runs on the UI thread and returns the result.</summary>
        public static T UI<T>(Func<T> function)
        {
            return Deployment.Current.Dispatcher.Invoke(function);
        }

        public static void UI(Action action)
        {
            UI(() => { action(); return 0; });
        }

        /// <summary>Navigates the frame and waits for the new page.</summary>
        public static T Open<T>(string uri) where T : PhoneApplicationPage
        {
            var frame = Frame;
            var old = UI(() => frame.Content);
            UI(() => frame.Navigate(new Uri(uri, UriKind.Relative)));
            return WaitFor(() => frame.Content != old ? frame.Content as T : null);
        }

        /// <summary>Waits until the page shows what is asked for (checked on the UI thread).</summary>
        public static T WaitFor<T>(Func<T> found) where T : class
        {
            for (var tries = 0; tries < 200; tries++)
            {
                var result = UI(found);
                if (result != null) return result;
                Thread.Sleep(50);
            }
            Assert.Fail("Waited in vain; the UI thread's errors: " + string.Join("; ", Deployment.Current.Dispatcher.Errors));
            return null;
        }

        /// <summary>Waits until the UI thread has had nothing left to do for a while.</summary>
        public static void Settle()
        {
            for (var quiet = 0; quiet < 4; quiet = Deployment.Current.Dispatcher.IsIdle ? quiet + 1 : 0)
            {
                Thread.Sleep(50);
            }
        }

        public static void WaitFor(Func<bool> condition)
        {
            WaitFor(() => condition() ? "" : null);
        }

        /// <summary>Whether the phone recorded the line since the test began (see Recorded).</summary>
        public static bool Shown(string line)
        {
            lock (Recorded.Log) { return Recorded.Log.Contains(line); }
        }
    }
}

namespace AppStudio.Tests
{
    public static class Tree
    {
        /// <summary>The elements of the tree under root, root first.</summary>
        public static IEnumerable<System.Windows.FrameworkElement> All(System.Windows.FrameworkElement root)
        {
            yield return root;
            foreach (var child in root.LogicalChildren)
            {
                foreach (var inner in All(child)) yield return inner;
            }
        }

        public static T First<T>(System.Windows.FrameworkElement root, Func<T, bool> match = null) where T : System.Windows.FrameworkElement
        {
            return All(root).OfType<T>().First(e => match == null || match(e));
        }
    }
}
