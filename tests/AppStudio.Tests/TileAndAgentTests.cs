/*
 * Covers the tiles settings page and the background agent that redraws the tile and raises toasts.
 * The page, the agent and the app share several pieces of state: the SetTile and SetPush settings,
 * the scheduled task MainTile, the tile images under Shared/ShellContent, and the keys LastPid,
 * LastPush and tileNetError. Each test therefore clears or sets that state first. RunAgent
 * imitates a fresh agent process by zeroing the static counter before every run. The tests then
 * read the results from the primary tile, the settings, the cache and the recorded log.
 */
using System.IO.IsolatedStorage;
using System.Net;
using System.Net.Sockets;
using AppStudio.Data;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using WindowsPhone;
using Xunit;

namespace AppStudio.Tests
{
    /// <summary>The live tile and toasts settings, and the background agent.</summary>
    public class TileAndAgentTests
    {
        /// <summary>
        /// These are the four images drawn for the live tile. Deleting them first lets the test
        /// show that switching the tile on writes each one.
        /// </summary>
        private static readonly string[] TileFiles = { "frontTile.jpg", "rearTile.jpg", "wideTile.jpg", "widebackTile.jpg" };

        /// <summary>Runs the agent as the phone does, each run in a new process: its static count starts at 0.</summary>
        private static bool RunAgent()
        {
            // Without this reset the static count would carry over between runs in the same test
            // process.
            ScheduledAgent.NotHelper.count = 0;
            return new ScheduledAgent.ScheduledAgent().Run(new PeriodicTask("MainTile") { Description = "test" }, TimeSpan.FromSeconds(10));
        }

        /// <summary>
        /// This is null while the primary tile holds data other than flip tile data.
        /// </summary>
        private static FlipTileData PrimaryTile { get { return ShellTile.ActiveTiles.First().Data as FlipTileData; } }

        [Fact]
        public void SwitchesScheduleTheAgentAndRedrawOrResetTheTile()
        {
            MainPageTests.OpenFeed();
            Phone.UI(() =>
            {
                Phone.Settings.Remove("SetTile");
                Phone.Settings.Remove("SetPush");
                if (ScheduledActionService.Find("MainTile") != null) ScheduledActionService.Remove("MainTile");
                foreach (var file in TileFiles) IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("Shared/ShellContent/" + file);
            });
            var page = Phone.Open<TilesPage>("/Views/more/TilesPage.xaml");
            Assert.Equal("Выключены", Phone.UI(() => page.SwitchTile.Content));

            // Switching the tile on stores SetTile, schedules MainTile and draws the tile from the
            // images in isolated storage.
            Phone.UI(() => page.SwitchTile.RaiseClick());
            Assert.True(Phone.Settings.Contains("SetTile"));
            Assert.True(ScheduledActionService.Find("MainTile").IsScheduled);
            Phone.WaitFor(() => PrimaryTile?.BackgroundImage?.OriginalString == "isostore:/Shared/ShellContent/frontTile.jpg");
            Assert.Equal("isostore:/Shared/ShellContent/widebackTile.jpg", PrimaryTile.WideBackBackgroundImage.OriginalString);
            Assert.All(TileFiles, file => Assert.True(IsolatedStorageFile.GetUserStoreForApplication().FileExists("Shared/ShellContent/" + file)));

            var again = Phone.Open<TilesPage>("/Views/more/TilesPage.xaml");
            Assert.Equal("Включены", Phone.UI(() => again.SwitchTile.Content));
            Assert.Equal("запланировано", Phone.UI(() => again.NewsEnabledText.Text));

            // Switching it off brings back the static tile and removes the scheduled task.
            Phone.UI(() => again.SwitchTile.RaiseClick());
            Phone.WaitFor(() => PrimaryTile?.BackTitle == "Phone-Club");
            Assert.Null(ScheduledActionService.Find("MainTile"));

            // SwitchPush alone also schedules the task, and switching it off again removes the
            // task while both switches are off.
            Phone.UI(() => again.SwitchPush.RaiseClick());
            Assert.NotNull(ScheduledActionService.Find("MainTile"));
            Phone.UI(() => again.SwitchPush.RaiseClick());
            Assert.Null(ScheduledActionService.Find("MainTile"));

            // Turned on while the feed is empty (a main page left on a post that is gone): scheduled, nothing drawn yet.
            DataSource1DataSource._url = "http://news.example/client/get_all.php?postid=99999";
            // The feed address points at a missing post, so the main page shows 0 items. Switching
            // the tile on can then only schedule the task.
            var empty = Phone.Open<MainPage>("/Views/MainPage.xaml");
            Phone.WaitFor(() => empty.MainPostsList.ItemsSource != null && empty.MainPostsList.ItemsSource.Count == 0);
            var early = Phone.Open<TilesPage>("/Views/more/TilesPage.xaml");
            Phone.UI(() => early.SwitchTile.RaiseClick());
            Assert.True(ScheduledActionService.Find("MainTile").IsScheduled);
            Phone.UI(() => early.SwitchTile.RaiseClick());
        }

        [Fact]
        public void AgentToastsNewerPostsRedrawsTheTileAndCachesTheFeed()
        {
            Phone.UI(() =>
            {
                foreach (var key in new[] { "LastPid", "LastPush", "tileNetError" }) Phone.Settings.Remove(key);
                IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("maincache");
            });
            var shown = Recorded.Log.Count;

            // With no LastPid stored, this first run is expected to raise no toast.
            Assert.True(RunAgent());
            Assert.DoesNotContain(Recorded.Log.Skip(shown), line => line.StartsWith("ShellToast"));

            Phone.UI(() =>
            {
                // With LastPid at 1022, posts 1023, 1024 and 1025 count as newer and give three
                // toasts, oldest first. The run then stores 1025, redraws the tile and caches the
                // 20-post feed.
                Phone.Settings.Add("LastPid", "1022");
                Phone.Settings["SetTile"] = true;
                Phone.Settings["SetPush"] = true;
                ShellTile.ActiveTiles.First().Update(new FlipTileData());
            });
            Assert.True(RunAgent());

            Assert.Equal(new[]
            {
                "ShellToast NewsFeed: Видео недели №23 -> /Views/Section1Detail.xaml?ItemId=1023",
                "ShellToast NewsFeed: Подборка приложений №24 -> /Views/Section1Detail.xaml?ItemId=1024",
                "ShellToast NewsFeed: Новости сообщества №25 -> /Views/Section1Detail.xaml?ItemId=1025"
            }, Recorded.Log.Skip(shown).Where(line => line.StartsWith("ShellToast")));
            Assert.Equal("1025", Phone.Settings["LastPid"]);
            Assert.Equal("isostore:/Shared/ShellContent/frontTile.jpg", PrimaryTile.BackgroundImage.OriginalString);
            Assert.Equal(20, AppCache.GetItems<RssSchema>("maincache").Count());

            // A new post whose headline was the last toast gets none; with toasts off none at all. Each run completes.
            Phone.UI(() => { Phone.Settings["LastPid"] = "1022"; Phone.Settings["LastPush"] = "Видео недели №23"; Phone.Settings.Remove("SetTile"); });
            shown = Recorded.Log.Count;
            // LastPush equals the headline of 1023, so that toast is skipped and only 1024 and
            // 1025 remain, giving 2.
            Assert.True(RunAgent());
            Assert.Equal(2, Recorded.Log.Skip(shown).Count(line => line.StartsWith("ShellToast")));
            Phone.UI(() => { Phone.Settings["LastPid"] = "1022"; Phone.Settings["SetTile"] = true; Phone.Settings.Remove("SetPush"); });
            shown = Recorded.Log.Count;
            // With SetPush removed, no toast is raised even though LastPid is again behind the
            // feed.
            Assert.True(RunAgent());
            Assert.DoesNotContain(Recorded.Log.Skip(shown), line => line.StartsWith("ShellToast"));
            Phone.UI(() => { Phone.Settings.Remove("SetTile"); Phone.Settings.Remove("SetPush"); });
        }

        [Fact]
        public void AgentWithoutTheSiteStoresTheNetworkError()
        {
            // Binding to port 0 and stopping again yields a free local port with nothing
            // listening. A proxy pointed there makes the agent's requests fail.
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Phone.UI(() => { Phone.Settings.Remove("tileNetError"); Phone.Settings["LastPid"] = "1022"; App.setMainTileBackground(); });
            var proxy = WebRequest.DefaultWebProxy;
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
            try
            {
                Assert.True(RunAgent());
            }
            finally
            {
                // The original proxy is restored in finally so that later tests can reach the
                // site.
                WebRequest.DefaultWebProxy = proxy;
            }
            // The agent still reports success, stores the error flag, and the tiles page then
            // shows the network error.
            Assert.Equal(true, Phone.Settings["tileNetError"]);
            var page = Phone.Open<TilesPage>("/Views/more/TilesPage.xaml");
            Assert.Equal("Network error", Phone.UI(() => page.LasExitText.Text));
        }
    }
}
