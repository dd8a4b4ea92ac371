/*
 * Drives the news feed end to end through the running App, its frame and MainPage. The Phone
 * helper runs every UI access on the dispatcher thread and polls until a condition holds. OpenFeed
 * is the shared entry point: it resets the feed address and waits until the first page of 20 posts
 * has loaded with 1025 first. The other tests here, and the post and tile tests, all start from
 * that known list. The tests cover the stored last post id and static tile, the cache fallback,
 * paging on scroll, refresh, pinning, and the about and lock screen commands.
 */
using System.Windows;
using AppStudio.Data;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Xunit;

namespace AppStudio.Tests
{
    /// <summary>The news feed, through the App, the frame and MainPage against the site.</summary>
    public class MainPageTests
    {
        /// <summary>Opens the feed as a fresh start does: a deep link to one post leaves its address behind.</summary>
        internal static MainPage OpenFeed()
        {
            // A deep link to one post leaves a postid query in the static address. Without this
            // reset the page would load that single post instead of 20.
            DataSource1DataSource._url = "http://news.example/client/get_all.php";
            var page = Phone.Open<MainPage>("/Views/MainPage.xaml");
            // WaitFor runs the check on the UI thread and retries every 50 ms for up to 200 tries,
            // so the asynchronous load has time to finish.
            Phone.WaitFor(() => page.MainPostsList.ItemsSource != null && page.MainPostsList.ItemsSource.Count == 20
                                && ((RssSchema)page.MainPostsList.ItemsSource[0]).PId == "1025");
            return page;
        }

        [Fact]
        public void StartShowsTheNewestPostsStoresLastPidAndDrawsTheStaticTile()
        {
            // The SetTile setting is cleared and the primary tile is reset to empty data. The
            // assertions below can then tell that opening the feed itself stored LastPid and drew
            // the static tile.
            Phone.UI(() => Phone.Settings.Remove("SetTile"));
            Phone.UI(() => ShellTile.ActiveTiles.First().Update(new FlipTileData()));

            OpenFeed();

            Phone.WaitFor(() => Phone.Settings.Contains("LastPid") && (string)Phone.Settings["LastPid"] == "1025");
            var tile = Phone.WaitFor(() => ShellTile.ActiveTiles.First().Data is FlipTileData t && t.BackTitle == "Phone-Club" ? t : null);
            Assert.Equal("/Assets/Tiles/IconImage.png", tile.BackgroundImage.OriginalString);
        }

        [Fact]
        public async Task WithoutNetworkTheFeedComesFromTheCache()
        {
            AppCache.AddItems("maincache", new[] { new RssSchema { Id = "9", PId = "9", Title = "Из кэша" } });
            var model = new Section1ViewModel();

            // With false passed, as the test name puts it for running without network, the model
            // is expected to take its items from the maincache entry. That leaves the single
            // cached post as all it holds.
            await model.LoadItems(false);

            Assert.Equal("Из кэша", Assert.Single(model.Items).Title);
        }

        [Fact]
        public void ScrollingToTheLastPostAppendsTheNextPostsUntilTheFeedEnds()
        {
            var page = OpenFeed();

            // Scrolling to item 19, the last of 20, loads the next page: 5 more posts arrive,
            // making 25, with 1005 the first of them. Scrolling then to item 24 finds no further
            // posts, so the count stays at 25.
            Phone.UI(() => page.MainPostsList.ScrollTo(page.MainPostsList.ItemsSource[19]));
            Phone.WaitFor(() => page.MainPostsList.ItemsSource.Count == 25 && !page.IsLoading);
            Assert.Equal("1005", Phone.UI(() => ((RssSchema)page.MainPostsList.ItemsSource[20]).PId));

            Phone.UI(() => page.MainPostsList.ScrollTo(page.MainPostsList.ItemsSource[24]));
            Phone.WaitFor(() => !page.IsLoading);
            Assert.Equal(25, Phone.UI(() => page.MainPostsList.ItemsSource.Count));
        }

        [Fact]
        public void RefreshReloadsTheFirstPage()
        {
            var page = OpenFeed();
            Phone.UI(() => page.MainPostsList.ScrollTo(page.MainPostsList.ItemsSource[19]));
            Phone.WaitFor(() => page.MainPostsList.ItemsSource.Count == 25 && !page.IsLoading);

            // Button 0 of the application bar is expected to reload. The list drops from 25 back
            // to the first page of 20.
            Phone.UI(() => ((ApplicationBarIconButton)page.ApplicationBar.Buttons[0]).RaiseClick());

            Phone.WaitFor(() => page.MainPostsList.ItemsSource.Count == 20);
        }

        [Fact]
        public void PinButtonPinsTheFeedOnce()
        {
            var page = OpenFeed();
            var pin = Phone.UI(() => (ApplicationBarIconButton)page.ApplicationBar.Buttons[1]);

            // Two clicks must still leave exactly one tile for the main page.
            Phone.UI(() => pin.RaiseClick());
            Phone.UI(() => pin.RaiseClick());

            Assert.Single(ShellTile.ActiveTiles, t => t.NavigationUri.OriginalString == "/Views/MainPage.xaml");
        }

        [Fact]
        public void AboutAndLockScreenCommands()
        {
            OpenFeed();

            Phone.UI(() => MainPage.MainViewModels.AboutCommand.Execute(null));
            Phone.WaitFor(() => Phone.Frame.Content as AboutPage);

            Phone.UI(() => MainPage.MainViewModels.LockScreenCommand.Execute(null));
            // The lock screen command is observed only through the line it writes to the recorded
            // log.
            Phone.WaitFor(() => Phone.Shown("LockScreen ms-appx:///Assets/LockScreenImage.png"));
        }
    }
}
