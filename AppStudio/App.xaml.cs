using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using AppStudio.Data;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace AppStudio
{
    public partial class App : Application
    {
        /// <summary>
        /// Name of the periodic task that runs the background agent (toasts and the live tile).
        /// </summary>
        private const string MainTileTask = "MainTile";

        /// <summary>
        /// Time and result of the agent's last run when the app knows them; null until set.
        /// </summary>
        public static string lastRun;
        public static string lastExit;

        /// <summary>
        /// The frame that holds the app's pages.
        /// </summary>
        public static PhoneApplicationFrame RootFrame { get; private set; }

        public App()
        {
            InitializeComponent();
            RootFrame = new PhoneApplicationFrame();
            RootVisual = RootFrame;
        }

        /// <summary>
        /// A helper for comments that knows the reader's saved sign-in.
        /// </summary>
        public static CommHelper getCommentHelper()
        {
            return new CommHelper();
        }

        /// <summary>
        /// Redraws the primary tile without a count from the first five headlines and the image, when
        /// the live tile is on or force is set.
        /// </summary>
        public static void clearTileCount(string name, IEnumerable<RssSchema> items, string imageUrl, bool force = false)
        {
            if (!force && !IsolatedStorageSettings.ApplicationSettings.Contains("SetTile"))
            {
                return;
            }
            var headlines = items.Take(5).Select(item => item.Title.Trim()).ToList();
            TileRenderer.updateTile(ShellTile.ActiveTiles.First(), 0, headlines, null, new Uri(imageUrl, UriKind.Absolute));
        }

        /// <summary>
        /// Schedules the background agent, replacing a task scheduled before.
        /// </summary>
        public static void setMainTileBackground()
        {
            if (ScheduledActionService.Find(MainTileTask) != null)
            {
                ScheduledActionService.Remove(MainTileTask);
            }
            ScheduledActionService.Add(new PeriodicTask(MainTileTask)
            {
                Description = "Новости на плитке и уведомления о новых записях"
            });
        }

        /// <summary>
        /// Stops the background agent and draws the static tile.
        /// </summary>
        public static void resetMainTileBackground()
        {
            if (ScheduledActionService.Find(MainTileTask) != null)
            {
                ScheduledActionService.Remove(MainTileTask);
            }
            TileRenderer.StaticTile();
        }
    }
}
