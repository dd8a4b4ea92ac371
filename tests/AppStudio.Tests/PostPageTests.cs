/*
 * Drives Section1Detail, the post page, through the frame. Posts are opened by PostID, by ItemId
 * from the cached feed, or with a ComID that targets one comment. The tests then check comment
 * order, replies, sign-in, store links, share actions and pictures. The private helpers wrap the
 * steps every test repeats: navigate, wait on the UI thread until the selected post and the
 * comment list exist, then Settle so queued dispatcher work ends before any assertion. Post state
 * is read from static members, Section1Detail.PostModels and Section1Detail.AppsList, so each
 * assertion refers to the page opened most recently. Actions that leave the app, such as browser,
 * share and store launches, are checked through lines in the recorded log.
 */
using System.Windows;
using System.Windows.Controls;
using AppStudio.Data;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Xunit;

namespace AppStudio.Tests
{
    /// <summary>The post page, its comments, signing in, store links and pictures.</summary>
    public class PostPageTests
    {
        private static Section1Detail OpenPost(string pid, string comId = null)
        {
            // ComID is appended only when one is given. With it the page is expected to open at
            // Container index 1, scrolled to that comment.
            var page = Phone.Open<Section1Detail>("/Views/Section1Detail.xaml?PostID=" + pid + (comId == null ? "" : "&ComID=" + comId));
            // The selected post and the comment source load separately, so both must be set.
            // Settle then lets queued work, such as scrolling to a comment, complete.
            Phone.WaitFor(() => Section1Detail.PostModels.PostModel.SelectedItem != null && page.CommentList.ItemsSource != null);
            Phone.Settle();
            return page;
        }

        private static string[] CommentIds(Section1Detail page)
        {
            return Phone.UI(() => page.CommentList.ItemsSource.Cast<ComSchema>().Select(c => c.CId).ToArray());
        }

        private static ApplicationBarIconButton Send(Section1Detail page)
        {
            return Phone.UI(() => (ApplicationBarIconButton)page.ApplicationBar.Buttons[0]);
        }

        /// <summary>Taps "ответить" in the comment's item.</summary>
        private static void ReplyTo(Section1Detail page, string cid)
        {
            Phone.UI(() =>
            {
                // The item template is built outside the list and given the comment as its
                // DataContext. That way the reply button can be clicked even if the list never
                // realized that row. The first Button in the template is taken as the reply
                // button.
                var item = (FrameworkElement)page.commentTemplate.LoadContent();
                item.DataContext = page.CommentList.ItemsSource.Cast<ComSchema>().First(c => c.CId == cid);
                Tree.First<Button>(item).RaiseClick();
            });
        }

        private static void Tap(Section1Detail page, FrameworkElement buttonContent)
        {
            // The page exposes the button's content element, so the click is raised on its parent
            // Button.
            Phone.UI(() => ((Button)buttonContent.Parent).RaiseClick());
        }

        [Fact]
        public void SelectingAPostOpensItWithItsCommentsInThreadOrder()
        {
            var feed = MainPageTests.OpenFeed();
            // Selecting the first feed item, post 1025, is what triggers the navigation. The test
            // then waits until the detail page is the frame's content.
            Phone.UI(() => ((LongListSelector)feed.MainPostsList).SelectedItem = feed.MainPostsList.ItemsSource[0]);

            var page = Phone.WaitFor(() => Phone.Frame.Content as Section1Detail);
            // The test waits for AppButton to become visible on 1025, which has store links. Post
            // 1021, opened below, is expected to keep it collapsed.
            Phone.WaitFor(() => page.CommentList.ItemsSource != null && page.AppButton.Visibility == Visibility.Visible);
            Phone.Settle();
            Assert.Equal("1025", Section1Detail.PostModels.PostModel.SelectedItem.PId);
            Assert.Equal(new[] { "5001", "5002", "5003", "5005", "5004" }, CommentIds(page));

            var plain = OpenPost("1021");
            Phone.Settle();
            Assert.Equal(Visibility.Collapsed, Phone.UI(() => plain.AppButton.Visibility));
        }

        [Fact]
        public void CommentLinkOpensTheCommentsScrolledToTheCommentAndBackReturns()
        {
            // The about page is opened first so that back has a known page to return to.
            Phone.Open<AboutPage>("/Views/more/AboutPage.xaml");
            var page = OpenPost("1024", "5008");

            Assert.Equal("1024", Section1Detail.PostModels.PostModel.SelectedItem.PId);
            // Because a ComID was given, the page is expected to open at Container index 1.
            Assert.Equal(1, Phone.UI(() => page.Container.SelectedIndex));
            Phone.WaitFor(() => page.CommentList.ScrolledTo is ComSchema comment && comment.CId == "5008");

            Phone.UI(() => Phone.Frame.PressBack());
            Phone.WaitFor(() => Phone.Frame.Content as AboutPage);

            // A comment that is gone, or a post that is gone, opens the page without failing.
            var errors = Deployment.Current.Dispatcher.Errors.Count;
            // Comment 99999 does not exist. The page still opens at index 1, and neither this nor
            // the missing post below may add dispatcher errors; the error count comparison checks
            // that.
            var gone = OpenPost("1024", "99999");
            Assert.Equal(1, Phone.UI(() => gone.Container.SelectedIndex));
            Phone.Open<Section1Detail>("/Views/Section1Detail.xaml?PostID=99999");
            Phone.Settle();
            Assert.Equal(errors, Deployment.Current.Dispatcher.Errors.Count);

            // Opened from a notification, with nothing to go back to: back goes to the main page.
            Phone.Start();
            // After Start the frame has no back stack, so back is expected to reach the main page
            // rather than leave the app.
            OpenPost("1024", "5008");
            Phone.UI(() => Phone.Frame.PressBack());
            Phone.WaitFor(() => Phone.Frame.Content as MainPage);
        }

        [Fact]
        public void ToastOpensThePostFromTheCachedFeedAndBackGoesToTheMainPage()
        {
            MainPageTests.OpenFeed();
            // SetTile is on and the primary tile shows a count of 3. Opening the post from a toast
            // is expected to reset that count to 0.
            Phone.UI(() => Phone.Settings["SetTile"] = true);
            var primary = ShellTile.ActiveTiles.First();
            Phone.UI(() => primary.Update(new FlipTileData { Count = 3 }));

            // ItemId, unlike PostID, takes the post from the feed that OpenFeed left in the cache.
            var page = Phone.Open<Section1Detail>("/Views/Section1Detail.xaml?ItemId=1024");

            Phone.WaitFor(() => page.CommentList.ItemsSource != null && page.CommentList.ItemsSource.Count == 3);
            Assert.Equal("1024", Section1Detail.PostModels.PostModel.SelectedItem.PId);
            Phone.WaitFor(() => primary.Data is FlipTileData tile && tile.Count == 0);
            Phone.UI(() => Phone.Frame.PressBack());
            Phone.WaitFor(() => Phone.Frame.Content as MainPage);
            Phone.UI(() => Phone.Settings.Remove("SetTile"));

            // A toast for a post that the cached feed lacks opens an empty page, and back goes to the main page.
            var errors = Deployment.Current.Dispatcher.Errors.Count;
            Phone.Open<Section1Detail>("/Views/Section1Detail.xaml?ItemId=99999");
            Phone.Settle();
            Assert.Equal(errors, Deployment.Current.Dispatcher.Errors.Count);
            Phone.UI(() => Phone.Frame.PressBack());
            Phone.WaitFor(() => Phone.Frame.Content as MainPage);
        }

        [Fact]
        public void APostOpenedByItsIdLeavesTheCachedFeedForAToast()
        {
            // Without a cached feed, the main page shows the feed only once it has cached it.
            Phone.UI(() => System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication().DeleteFile("maincache"));
            MainPageTests.OpenFeed();
            // Opening 1010 by PostID narrows the load to that one post. The ItemId open that
            // follows must still find 1024, so loading a single post must not replace the cached
            // feed.
            OpenPost("1010");
            Assert.Equal("1010", Section1Detail.PostModels.PostModel.SelectedItem.PId);

            var page = Phone.Open<Section1Detail>("/Views/Section1Detail.xaml?ItemId=1024");

            Phone.WaitFor(() => page.CommentList.ItemsSource != null && page.CommentList.ItemsSource.Count == 3);
            Assert.Equal("1024", Section1Detail.PostModels.PostModel.SelectedItem.PId);
        }

        [Fact]
        public void ReplySetsThePromptAndTappingItCancels()
        {
            var page = OpenPost("1025");
            // Any message box raised during the reply is answered with Cancel. The finally block
            // restores OK, so later tests get their usual answer even if the tap throws.
            MessageBox.Answer = MessageBoxResult.Cancel;
            try
            {
                ReplyTo(page, "5002");
            }
            finally
            {
                MessageBox.Answer = MessageBoxResult.OK;
            }

            // The prompt names the author of 5002. Tapping the prompt is expected to collapse it,
            // which cancels the reply.
            Assert.Equal("Ответить writer (нажмите для отмены)", Phone.UI(() => page.txtReply.Text));
            Assert.Equal(Visibility.Visible, Phone.UI(() => page.txtReply.Visibility));
            Phone.UI(() => page.txtReply.RaiseTap());
            Assert.Equal(Visibility.Collapsed, Phone.UI(() => page.txtReply.Visibility));
        }

        [Fact]
        public void PostingACommentSignsInFirstThenPostsAndReplies()
        {
            // Removing userAuth signs the user out. Focusing the comment box must then go to the
            // sign-in page first, and a successful login returns to the same page instance.
            Phone.UI(() => Phone.Settings.Remove("userAuth"));
            var page = OpenPost("1019");

            Phone.UI(() => page.txtNewComment.Focus());
            var auth = Phone.WaitFor(() => Phone.Frame.Content as AuthSetup);
            Phone.UI(() => { auth.txtUser.Text = "reader"; auth.txtPassword.Password = "secret"; auth.LoginButton.RaiseClick(); });
            Phone.WaitFor(() => Phone.Frame.Content == page);

            Phone.UI(() => page.txtNewComment.Focus());
            Assert.True(Send(page).IsEnabled);
            Phone.UI(() => { page.txtNewComment.Text = "Мой первый комментарий"; Send(page).RaiseClick(); });
            // The new comment is found through the item the list scrolled to, not by its position.
            var posted = Phone.WaitFor(() => page.CommentList.ScrolledTo as ComSchema);
            Assert.Equal("Мой первый комментарий", posted.CContent);
            Assert.Null(posted.CParent);

            // Replying to the comment just posted makes the next post its child: the parent is
            // that id and the level is 1.
            ReplyTo(page, posted.CId);
            Phone.UI(() => { page.txtNewComment.Text = "Ответ себе"; Send(page).RaiseClick(); });
            var reply = Phone.WaitFor(() => page.CommentList.ScrolledTo is ComSchema c && c.CContent == "Ответ себе" ? c : null);
            Assert.Equal(posted.CId, reply.CParent);
            Assert.Equal(1, reply.CLevel);
        }

        [Fact]
        public void AnEmptyCommentIsRefusedWithTheSiteMessage()
        {
            Phone.UI(() => Phone.Settings.Remove("userAuth"));
            var auth = Phone.Open<AuthSetup>("/Views/AuthSetup.xaml");
            // The user signs in directly and the test waits until userAuth is stored. That way the
            // empty send below reaches the site rather than the sign-in page.
            Phone.UI(() => { auth.txtUser.Text = "writer"; auth.txtPassword.Password = "pass43"; auth.LoginButton.RaiseClick(); });
            Phone.WaitFor(() => Phone.Settings.Contains("userAuth") && Phone.Settings["userAuth"] != null);
            var page = OpenPost("1018");

            Phone.UI(() => { page.txtNewComment.Focus(); page.txtNewComment.Text = ""; Send(page).RaiseClick(); });

            // The site's refusal appears as a message box. The send button stays enabled and the
            // list still has its 3 comments, so nothing was added.
            Phone.WaitFor(() => Phone.Shown("MessageBox Ошибка отправки комментария: пустой комментарий пожалуйста попробуйте еще раз"));
            Assert.True(Send(page).IsEnabled);
            Assert.Equal(3, CommentIds(page).Length);
        }

        [Fact]
        public void SignInKeepsTheAuthAndGoesBackOrShowsTheSiteMessage()
        {
            Phone.Open<AboutPage>("/Views/more/AboutPage.xaml");
            Phone.UI(() => Phone.Settings.Remove("userAuth"));
            var auth = Phone.Open<AuthSetup>("/Views/AuthSetup.xaml");

            // A blank user name is turned down before any request. Nothing is stored and the
            // progress bar stays collapsed.
            Phone.UI(() => { auth.txtUser.Text = " "; auth.txtPassword.Password = "secret"; auth.LoginButton.RaiseClick(); });
            Assert.False(Phone.Settings.Contains("userAuth"));
            Assert.Equal(Visibility.Collapsed, Phone.UI(() => auth.prBar.Visibility));

            // A wrong password shows the site's message and leaves the comment helper signed out.
            Phone.UI(() => { auth.txtUser.Text = "reader"; auth.txtPassword.Password = "wrong"; auth.LoginButton.RaiseClick(); });
            Phone.WaitFor(() => Phone.Shown("MessageBox Ошибка авторизации: неверное имя пользователя или пароль пожалуйста попробуйте еще раз"));
            Assert.False(App.getCommentHelper().isLoggedIn());

            Phone.UI(() => auth.RegButton.RaiseClick());
            Assert.True(Phone.Shown("WebBrowserTask http://norlelia.ru/registration"));

            // The user name field still holds the earlier name, so only the password changes.
            // Success returns to the about page opened first and stores userAuth starting with id
            // 42 and two colons, which ownsComment then matches.
            Phone.UI(() => { auth.txtPassword.Password = "secret"; auth.LoginButton.RaiseClick(); });
            Phone.WaitFor(() => Phone.Frame.Content as AboutPage);
            Assert.StartsWith("42::", (string)Phone.Settings["userAuth"]);
            Assert.True(App.getCommentHelper().ownsComment("42"));

            // A wrong password keeps the sign-in made before.
            var signedIn = Phone.Settings["userAuth"];
            // Signing in again with a wrong password must leave the stored userAuth unchanged. The
            // comparison waits until the progress bar hides.
            var again = Phone.Open<AuthSetup>("/Views/AuthSetup.xaml");
            Phone.UI(() => { again.txtUser.Text = "reader"; again.txtPassword.Password = "wrong"; again.LoginButton.RaiseClick(); });
            Phone.WaitFor(() => again.prBar.Visibility == Visibility.Collapsed);
            Assert.Equal(signedIn, Phone.Settings["userAuth"]);
        }

        [Fact]
        public void SeveralStoreLinksListTheirTitlesAndOpenTheirEntries()
        {
            var page = OpenPost("1025");
            // The test polls until all three entries exist and the third has the fallback title.
            Phone.WaitFor(() => Section1Detail.AppsList != null && Section1Detail.AppsList.Count == 3 && Section1Detail.AppsList[2].appTitle == "Название не найдено");
            Assert.Equal(new[] { "Погода Плюс", "Заметки Про" }, Section1Detail.AppsList.Take(2).Select(a => a.appTitle));

            Tap(page, page.AppButton);
            var links = Phone.WaitFor(() => Phone.Frame.Content as MarketLinks);
            // Realize yields the panel for the second app. Tapping it must open that app's store
            // entry, which the test checks through the id in the log.
            Phone.UI(() => ((StackPanel)links.AppsList.Realize(Section1Detail.AppsList[1])).RaiseTap());

            Assert.True(Phone.Shown("MarketplaceDetailTask 3c9e2b71-55aa-4e0f-9d2c-7b8a6f5e4d3c"));

            // Links in capitals, or with a ">" after the id, are read; a link with no quote after it is no link.
            AppCache.AddItems("maincache", new[]
            {
                new RssSchema { Id = "9001", PId = "9001", Title = "Ссылки", Content = "<a href=\"http://WWW.WindowsPhone.com/s?appid=11111111-2222-3333-4444-555555555555\">1</a>"
                                                                                    + "<a href=\"http://www.windowsphone.com/s?appid=66666666-7777-8888-9999-000000000000&gt;\">2</a>" },
                new RssSchema { Id = "9002", PId = "9002", Title = "Текст", Content = "Ищите в магазине: windowsphone.com/s?appid=abc" }
            });
            // Posts 9001 and 9002 exist only in the cache, so opening them by ItemId needs no site
            // response.
            Phone.Open<Section1Detail>("/Views/Section1Detail.xaml?ItemId=9001");
            Phone.WaitFor(() => Section1Detail.AppsList != null && Section1Detail.AppsList.Count == 2);
            Assert.Equal(new[] { "11111111-2222-3333-4444-555555555555", "66666666-7777-8888-9999-000000000000" }, Section1Detail.AppsList.Select(a => a.appID));
            var errors = Deployment.Current.Dispatcher.Errors.Count;
            var text = Phone.Open<Section1Detail>("/Views/Section1Detail.xaml?ItemId=9002");
            Phone.WaitFor(() => text.CommentList.ItemsSource != null);
            Phone.Settle();
            // For a post with no valid link, AppsList is null rather than an empty list, and
            // opening the page adds no dispatcher errors.
            Assert.Null(Section1Detail.AppsList);
            Assert.Equal(errors, Deployment.Current.Dispatcher.Errors.Count);
        }

        [Fact]
        public void OneStoreLinkOpensItsEntryOrSaysTheLinkIsWrong()
        {
            // Post 1024 has a single store link, so tapping the button goes straight to the store
            // entry without the list page.
            var page = OpenPost("1024");
            Phone.WaitFor(() => page.AppButton.Visibility == Visibility.Visible);
            Tap(page, page.AppButton);
            Assert.True(Phone.Shown("MarketplaceDetailTask a7e1c0d2-9b3f-4c6e-8a5d-2f1e0d9c8b7a"));

            // The single link in 1022 is expected to fail, so the tap shows a message box instead
            // of opening an entry.
            var broken = OpenPost("1022");
            Phone.WaitFor(() => broken.AppButton.Visibility == Visibility.Visible);
            Tap(broken, broken.AppButton);
            Assert.Contains(WindowsPhone.Recorded.Log, line => line.StartsWith("MessageBox Ссылка на приложение, найденная в этой новости не правильная"));
        }

        [Fact]
        public void PostActionsOpenShareSaveAndMoveThroughComments()
        {
            var page = OpenPost("1025");

            // Each of the three actions launches something outside the app with the post's
            // permalink, and each launch is checked in the log.
            Tap(page, page.PermalinkButton);
            Tap(page, page.SharItem);
            Tap(page, page.PocketItem);
            Assert.True(Phone.Shown("WebBrowserTask http://news.example/2026/12/1025/"));
            Assert.True(Phone.Shown("ShareLinkTask Новости сообщества №25 http://news.example/2026/12/1025/"));
            Assert.True(Phone.Shown("Pocket http://news.example/2026/12/1025/"));

            // Menu item 1 scrolls to the last comment, 5004, and menu item 0 scrolls back to the
            // first, 5001, following the thread order.
            Phone.UI(() => ((ApplicationBarMenuItem)page.ApplicationBar.MenuItems[1]).RaiseClick());
            Assert.Equal("5004", Phone.UI(() => ((ComSchema)page.CommentList.ScrolledTo).CId));
            Phone.UI(() => ((ApplicationBarMenuItem)page.ApplicationBar.MenuItems[0]).RaiseClick());
            Assert.Equal("5001", Phone.UI(() => ((ComSchema)page.CommentList.ScrolledTo).CId));

            var before = Phone.UI(() => page.CommentList.ItemsSource);
            // Button 1 is expected to reload the comments. The test requires only that ItemsSource
            // becomes a new instance.
            Phone.UI(() => ((ApplicationBarIconButton)page.ApplicationBar.Buttons[1]).RaiseClick());
            Phone.WaitFor(() => page.CommentList.ItemsSource != before);
        }

        [Fact]
        public void PicturesOpenTheViewerAndAVideoThumbnailOffersThePlayers()
        {
            var page = OpenPost("1021");
            // The first Image in the page tree is the post picture, and the viewer must receive
            // its address.
            Phone.UI(() => Tree.First<Image>(page).RaiseTap());
            var viewer = Phone.WaitFor(() => Phone.Frame.Content as ImageViewer);
            Assert.Equal("http://img.news.example/images/1021.jpg", Phone.UI(() => ((System.Windows.Media.Imaging.BitmapImage)viewer.ViewedImage.Source).UriSource.ToString()));

            var video = OpenPost("1023");
            // Each player button in the popup is found by its Tag. Before every choice the picture
            // is tapped again and the popup is checked to be open.
            Func<string, Button> player = tag => Tree.First<Button>(video.gridPopup, b => (string)b.Tag == tag);
            foreach (var tag in new[] { "ystand", "ybrowser", "yapp" })
            {
                Phone.UI(() => Tree.First<Image>(video).RaiseTap());
                Assert.True(Phone.UI(() => video.vidPopup.IsOpen));
                Phone.UI(() => player(tag).RaiseClick());
            }
            Phone.WaitFor(() => Phone.Shown("YouTube dQw4w9WgXcQ") && Phone.Shown("WebBrowserTask http://m.youtube.com/watch?v=dQw4w9WgXcQ")
                                && Phone.Shown("Launcher vnd.youtube:dQw4w9WgXcQ"));

            // Back pressed while the popup is open closes the popup and keeps the same page,
            // without navigating away.
            Phone.UI(() => Tree.First<Image>(video).RaiseTap());
            Phone.UI(() => Phone.Frame.PressBack());
            Assert.False(Phone.UI(() => video.vidPopup.IsOpen));
            Assert.Same(video, Phone.UI(() => Phone.Frame.Content));
        }
    }
}
