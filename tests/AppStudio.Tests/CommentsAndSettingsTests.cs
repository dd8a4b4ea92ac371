using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using AppStudio.Data;
using Microsoft.Phone.Controls;
using Xunit;

namespace AppStudio.Tests
{
    /// <summary>The latest comments, the settings menu and the account page.</summary>
    public class CommentsAndSettingsTests
    {
        /// <summary>Shows the row as the list does and returns its content.</summary>
        private static FrameworkElement Row(CommentsList page, ClistSchema row)
        {
            // Builds a fresh copy of the row template and sets the row as its data context, so its
            // bindings and tags come from that row; the copy is not the row the list itself shows.
            var item = (FrameworkElement)page.CList.ItemTemplate.LoadContent();
            item.DataContext = row;
            return item;
        }

        [Fact]
        public void LatestCommentsPageOnAndOpenTheirPostsAndBackEndsOnTheMainPage()
        {
            Phone.Start();
            var page = Phone.Open<CommentsList>("/Views/CommentsList.xaml");
            var rows = Phone.WaitFor(() => page.CList.ItemsSource?.Cast<ClistSchema>().ToList());
            Assert.Equal("post", rows[0].IType);
            Assert.Equal(10, rows.Count(r => r.IType == "comment"));
            // Each comment row must come after its post: the last post row above it has the same
            // PostId. For example, with rows post A, comment, comment, post B, comment, the first
            // two comments must carry A's id and the third must carry B's.
            Assert.All(rows.Where(r => r.IType == "comment"), r => Assert.Equal(rows.Last(p => p.IType == "post" && rows.IndexOf(p) < rows.IndexOf(r)).PostId, r.PostId));

            Phone.UI(() => page.CList.ScrollTo(rows.Last()));
            // Scrolling to the last row asks for the next page; the wait ends only once loading
            // has stopped and a row with ComPage 2 has arrived.
            Phone.WaitFor(() => !page.IsLoading && page.CList.ItemsSource.Cast<ClistSchema>().Any(r => r.ComPage == 2));

            var comment = rows.Last(r => r.IType == "comment");
            // A post row opens its post through the TextBlock whose Tag is a string, and the URI
            // then carries only PostID; a comment row opens through its Grid and adds ComID, as
            // checked further down.
            Phone.UI(() => Tree.First<TextBlock>(Row(page, rows[0]), t => t.Tag is string).RaiseTap());
            var first = Phone.WaitFor(() => Phone.Frame.Content as Section1Detail);
            Phone.WaitFor(() => first.CommentList.ItemsSource != null);
            Phone.Settle();
            Assert.Equal("/Views/Section1Detail.xaml?PostID=" + rows[0].PostId, Phone.Frame.CurrentSource.OriginalString);
            Phone.UI(() => Phone.Frame.PressBack());
            Phone.WaitFor(() => Phone.Frame.Content == page);

            Phone.UI(() => Tree.First<Grid>(Row(page, comment), g => g.Tag is string && (string)g.Tag == comment.PostId).RaiseTap());
            var post = Phone.WaitFor(() => Phone.Frame.Content as Section1Detail);
            Assert.Equal("/Views/Section1Detail.xaml?PostID=" + comment.PostId + "&ComID=" + comment.ComId, Phone.Frame.CurrentSource.OriginalString);
            Phone.WaitFor(() => post.CommentList.ItemsSource != null);
            Phone.Settle();
            Phone.UI(() => Phone.Frame.PressBack());
            Phone.WaitFor(() => Phone.Frame.Content == page);

            // A second Back leaves the list and must land on the main page.
            Phone.UI(() => Phone.Frame.PressBack());
            Phone.WaitFor(() => Phone.Frame.Content as MainPage);
        }

        [Fact]
        public void EachSettingsEntryOpensItsPage()
        {
            var settings = Phone.Open<Settings>("/Views/Settings.xaml");
            // Each entry is a StackPanel whose Tag names the page it opens, and Back must return
            // to the same Settings page before the next entry is tapped.
            foreach (var (tag, type) in new[] { ("ContentPage", typeof(ContentPage)), ("TilesPage", typeof(TilesPage)), ("AboutPage", typeof(AboutPage)) })
            {
                Phone.UI(() => Tree.First<StackPanel>(settings, p => (string)p.Tag == tag).RaiseTap());
                Phone.WaitFor(() => type.IsInstanceOfType(Phone.Frame.Content));
                Phone.UI(() => Phone.Frame.PressBack());
                Phone.WaitFor(() => Phone.Frame.Content == settings);
            }
        }

        [Fact]
        public void AccountPageSignsOutAfterOkAndClearsTheCacheAfterOk()
        {
            // Remove comes before Add because Add throws on a key that is already there; the
            // stored value makes the page start signed in, with only the sign-out button visible.
            Phone.UI(() => { Phone.Settings.Remove("userAuth"); Phone.Settings.Add("userAuth", "42::test"); });
            var page = Phone.Open<ContentPage>("/Views/more/ContentPage.xaml");
            Assert.Equal(Visibility.Visible, Phone.UI(() => page.ButtonClearAuth.Visibility));
            Assert.Equal(Visibility.Collapsed, Phone.UI(() => page.ButtonAuth.Visibility));

            // Cancel makes the confirm box decline, so the user stays signed in; the finally block
            // restores OK, so the later clicks confirm.
            MessageBox.Answer = MessageBoxResult.Cancel;
            try
            {
                Phone.UI(() => page.ButtonClearAuth.RaiseClick());
            }
            finally
            {
                MessageBox.Answer = MessageBoxResult.OK;
            }
            Assert.True(App.getCommentHelper().isLoggedIn());

            Phone.UI(() => page.ButtonClearAuth.RaiseClick());
            Assert.False(App.getCommentHelper().isLoggedIn());
            Assert.Equal(Visibility.Visible, Phone.UI(() => page.ButtonAuth.Visibility));

            // Writes a maincache file so that the cache button has a file to delete.
            AppCache.AddItems("maincache", new[] { new RssSchema { PId = "1" } });
            Phone.UI(() => page.ButtonCache.RaiseClick());
            Assert.False(IsolatedStorageFile.GetUserStoreForApplication().FileExists("maincache"));

            Phone.UI(() => page.ButtonAuth.RaiseClick());
            Phone.WaitFor(() => Phone.Frame.Content as AuthSetup);
        }
    }
}
