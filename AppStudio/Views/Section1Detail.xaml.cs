/*
 * Shows one news post in a panorama with its HTML body, its comments and a "more" section of
 * store-app links. OnNavigatedTo picks the post from the view model shared through
 * NavigationServices, from the cached feed by an ItemId query, or by fetching a single post by
 * PostID, with an optional ComID to scroll to. It then points the static comment source at that
 * post, loads data, and searches the post's content for store links into the static AppsList,
 * which SetUI uses to show or hide the app button. Composing a comment runs from commenting
 * through sendComment to the commentSent or commentFailed callbacks, with the reply target held in
 * replyCid. Tapping a video thumbnail in the body opens a popup whose buttons choose how youtubeid
 * is played.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using AppStudio.Controls;
using AppStudio.Data;
using AppStudio.Services;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using MyToolkit.Multimedia;
using PocketWP;

namespace AppStudio
{
    public partial class Section1Detail : PhoneApplicationPage
    {
        /// <summary>
        /// Set when the page was opened by an ItemId or PostID query; OnBackKeyPress consumes it
        /// and does its own navigation instead of the normal back step.
        /// </summary>
        bool _isDeepLink = false;
        /// <summary>
        /// Marks the PostID (comment) deep link, so that back returns to the previous page when one
        /// exists instead of going to the main page.
        /// </summary>
        bool _isFromComments = false;

        /// <summary>
        /// Store apps found in the current post's content. Being static it outlives the page
        /// instance, so the constructor resets it to null and each new page searches afresh; it
        /// stays null when the post has no store link.
        /// </summary>
        public static ObservableCollection<MarketPlaceApp> AppsList { set; get; }
        /// <summary>
        /// Comment endpoint; "?pid=" plus a post id is appended to build CommentsSourse.commurl.
        /// </summary>
        private String _curl = "http://newsportal.example/client/get_comments.php";
        /// <summary>
        /// Single-post endpoint; "?postid=" plus the id is appended and written into
        /// DataSource1DataSource._url for comment deep links.
        /// </summary>
        private String _purl = "http://newsportal.example/client/get_all.php";
        /// <summary>
        /// Static holder of the post and comment view models. It is replaced in every constructor
        /// and becomes the page's DataContext in OnNavigatedTo.
        /// </summary>
        public static PostViewModels PostModels { get; private set; }

        /// <summary>
        /// These four are looked up by name in the constructor rather than used as generated
        /// fields.
        /// </summary>
        internal TextBlock NotComments;
        internal TextBlock CommTitle;
        internal ScrollViewer ComTextScroller;
        public LongListSelector CommentList;

        /// <summary>
        /// composing records that the box has been focused once by a logged-in user;
        /// commentComposing gates sendComment, so send does nothing until commenting has run for a
        /// logged-in user.
        /// </summary>
        private bool composing = false;
        private bool commentComposing = false;

        /// <summary>
        /// CId of the comment being answered, or null for a top-level comment; set by SetReply,
        /// cleared by StopReply and after a successful send.
        /// </summary>
        private string replyCid;

        /// <summary>
        /// Receives the id of the single found app when the app button opens the store.
        /// </summary>
        public string appUrl;
        public string youtubeid;

        public Section1Detail()
        {
            InitializeComponent();
            AppsList = null;
            youtubeid = null;
            // The names given to FindName must match the XAML element names; a mismatch returns
            // null and the later casts and property sets fail.
            ComTextScroller = (ScrollViewer)this.FindName("ComTextScroll");
            NotComments = (TextBlock)this.FindName("NoComments");
            CommTitle = (TextBlock)this.FindName("CommHeader");
            CommTitle.Text = "комментарии";
            CommentList = (LongListSelector)this.FindName("CommList");
            MoreHeader.Text = "дополнительно";

            #region videoPopup
            // The popup is made 8 px narrower than the screen and centred for a height of 280; for
            // example a content height of 800 gives a vertical offset of (800 − 280) / 2 = 260.
            gridPopup.Width = Application.Current.Host.Content.ActualWidth - 8;
            vidPopup.VerticalOffset = (Application.Current.Host.Content.ActualHeight - 280) / 2;
            #endregion

            // A fresh holder drops any models left over from an earlier instance of this page.
            PostModels = new PostViewModels();

            #region bar
            ApplicationBarMenuItem firstBtn = new ApplicationBarMenuItem();
            firstBtn.Text = "к первому";
            ApplicationBarMenuItem lastBtn = new ApplicationBarMenuItem();
            lastBtn.Text = "к последнему";
            ApplicationBarIconButton refreshCommsButton = new ApplicationBarIconButton();
            ApplicationBarIconButton sendButton = new ApplicationBarIconButton();
            refreshCommsButton.IconUri = new Uri("/Assets/Icons/Dark/Refresh.png", UriKind.Relative);
            refreshCommsButton.Text = "обновить";
            sendButton.IconUri = new Uri("/Assets/Icons/Dark/SendComment.png", UriKind.Relative);
            sendButton.Text = "отправить";
            // Send stays disabled until the comment box gains focus for a logged-in user (see
            // commenting).
            sendButton.IsEnabled = false;
            if (ApplicationBar == null)
            {
                ApplicationBar = new Microsoft.Phone.Shell.ApplicationBar();
            }

            // The bar starts hidden and minimized; OnSelectionChanged shows it only on pane 1, and
            // a comment deep link shows it immediately.
            ApplicationBar.Mode = ApplicationBarMode.Minimized;
            ApplicationBar.IsVisible = false;
            ApplicationBar.IsMenuEnabled = true;
            ApplicationBar.MenuItems.Clear();
            ApplicationBar.MenuItems.Add(firstBtn);
            firstBtn.Click += GoToFirst;
            ApplicationBar.MenuItems.Add(lastBtn);
            lastBtn.Click += GoToLast;
            // sendButton must stay the first button: commenting, sendComment, commentSent and
            // commentFailed all reach it as Buttons[0].
            ApplicationBar.Buttons.Clear();
            ApplicationBar.Buttons.Add(sendButton);
            sendButton.Click += sendComment;
            ApplicationBar.Buttons.Add(refreshCommsButton);
            refreshCommsButton.Click += refreshComments;
            #endregion

        }

        protected override async void OnNavigatedTo(NavigationEventArgs e)
        {
            // Any pending video id and playback are cleared so nothing from a previous visit is
            // replayed.
            youtubeid = null;
            MyToolkit.Multimedia.YouTube.CancelPlay();

            // By default the page shows the view model the list page left in NavigationServices;
            // the query branches below replace it.
            PostModels.PostModel = NavigationServices.CurrentViewModel as Section1ViewModel;

            bool isCommLoad = false;
            string newsID = null;
            bool scrollToComment = false;
            string comID = null;
            // Query parameters are only read on a new navigation; returning to the page keeps the
            // current model.
            if (e.NavigationMode == NavigationMode.New)
            {
                if (NavigationContext.QueryString.ContainsKey("ItemId"))
                {
                    var itemId = NavigationContext.QueryString["ItemId"];
                    if (!string.IsNullOrEmpty(itemId))
                    {
                        _isDeepLink = true;
                        PostModels.PostModel = new Section1ViewModel();
                        NavigationServices.CurrentViewModel = PostModels.PostModel;
                        // The cached feed is loaded and scanned for the matching PId. Each
                        // mismatch resets SelectedItem to null, so it ends null when no item
                        // matches and the early return below is taken.
                        PostModels.PostModel.LoadOneItems("maincache");
                        foreach (var Post in PostModels.PostModel.Items)
                        {
                            if (Post.PId == itemId)
                            {
                                PostModels.PostModel.SelectedItem = Post;
                                break;
                            }
                            else
                                PostModels.PostModel.SelectedItem = null;
                        }
                        // The live-tile count is cleared only when the post was found, using the
                        // first item's image.
                        if (PostModels.PostModel.SelectedItem != null)
                            App.clearTileCount("News", PostModels.PostModel.Items, PostModels.PostModel.Items.First().ImageUrl);
                    }
                } 
                else if(NavigationContext.QueryString.ContainsKey("PostID"))
                {
                    var PostID = NavigationContext.QueryString["PostID"];
                    // ComID is optional; an empty value means the comments pane opens without a
                    // target comment.
                    var CommID = "";
                    if (NavigationContext.QueryString.ContainsKey("ComID"))
                    {
                        CommID = NavigationContext.QueryString["ComID"];
                    }
                    if (!string.IsNullOrEmpty(PostID))
                    {
                        _isDeepLink = true;
                        PostModels.PostModel = new Section1ViewModel();
                        NavigationServices.CurrentViewModel = PostModels.PostModel;
                        // Pointing the data source at the single post makes LoadOnePost fetch only
                        // that post, which is why it later becomes item 0.
                        DataSource1DataSource._url = _purl + "?postid=" + PostID;
                        isCommLoad = true;
                        newsID = PostID;
                        _isFromComments = true;

                        if (!string.IsNullOrEmpty(CommID))
                        {
                            comID = CommID;
                            scrollToComment = true;
                            // With a comment target the panorama opens on pane 1 and the app bar
                            // is shown at once, as OnSelectionChanged would do for that pane.
                            this.Container.DefaultItem = this.Container.Items[1];
                            this.ApplicationBar.Opacity = 0.9;
                            this.ApplicationBar.IsVisible = true;
                        }
                    }
                }
            }
            if (PostModels.PostModel != null)
            {
                // Views are chosen before DataContext is set, so bindings see the detail and list
                // layouts on first evaluation.
                PostModels.SetPostViewType(ViewTypes.Detail);
            }
            PostModels.SetCommViewType(ViewTypes.List);

            DataContext = PostModels;
            // A toast's post that is not in the cached feed leaves nothing to load or show.
            if (!isCommLoad && PostModels.PostModel.SelectedItem == null)
            {
                base.OnNavigatedTo(e);
                return;
            }
            // For example a PostID of 42 gives _curl + "?pid=42"; otherwise the selected post's
            // PId is used.
            if (isCommLoad)
                CommentsSourse.commurl = _curl + "?pid=" + newsID;
            else
                CommentsSourse.commurl = _curl + "?pid=" + PostModels.PostModel.SelectedItem.PId;

            // Offline, nothing is fetched and the models keep whatever they already hold.
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                if (isCommLoad)
                    await PostModels.LoadOnePost(NetworkInterface.GetIsNetworkAvailable());
                else
                    await PostModels.LoadData(NetworkInterface.GetIsNetworkAvailable());
            }
            // After a comment deep link only the single requested post is loaded, so it is item 0;
            // without it (no network, or no such post) there is nothing to show.
            if (isCommLoad)
            {
                if (PostModels.PostModel.Items == null || PostModels.PostModel.Items.Count == 0)
                {
                    base.OnNavigatedTo(e);
                    return;
                }
                // The fetched post becomes the selection, so later code that reads SelectedItem
                // works the same as for the other entry paths.
                PostModels.PostModel.SelectedItem = PostModels.PostModel.Items[0];
            }
            int commentIndex = 0;
            if (scrollToComment)
            {
                // commentIndex ends as the index of the matching comment, or as the comment count
                // when none matches.
                foreach (ComSchema com in PostModels.CommModel.Comments)
                {
                    if (com.CId == comID)
                    {
                        break;
                    }
                    commentIndex++;
                }
            }
            // Only a match after the first comment triggers the scroll (commentIndex is the count
            // when none matches); the scroll is queued on the dispatcher so the list has its items
            // bound first.
            if (commentIndex != 0 && commentIndex < PostModels.CommModel.Comments.Count)
            {
                Dispatcher.BeginInvoke(() =>
                {
                    // The list's own ItemsSource is indexed, so the scroll target is the bound
                    // item at the position found in Comments.
                    CommentList.ScrollTo(CommentList.ItemsSource[commentIndex]);
                });
            }

            GetAppLink(PostModels.PostModel.SelectedItem.Content);
            if (PostModels.CommModel.Comments != null)
            {
                // The store links are searched on the dispatcher; the UI is set after that search.
                SetCon();
                loadPage();
            }

            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// Runs SetUI and SetCon on the dispatcher. Because OnNavigatedTo queued SetCon's search
        /// first, SetUI sees the links already found; the trailing SetCon searches again only while
        /// AppsList is still null.
        /// </summary>
        private void loadPage()
        {
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                SetUI();
                SetCon();
            });
        }

        /// <summary>
        /// Queues a search of the selected post's content for store links; it does nothing once
        /// AppsList exists, so repeated calls do not add duplicates.
        /// </summary>
        private void SetCon()
        {
            Dispatcher.BeginInvoke(() =>
            {
                if (AppsList == null)
                {
                    SearchMarketLinks(PostModels.PostModel.SelectedItem.Content);
                }
            });
        }

        /// <summary>
        /// Net effect: the app button is collapsed when AppsList is null and visible otherwise. An
        /// existing list always holds at least one app, since SearchMarketLinks creates it only
        /// when adding one.
        /// </summary>
        private void SetUI()
        {
            if (AppsList == null || AppsList.Count <= 1)
            {
                AppButton.Visibility = Visibility.Visible;
                if (AppsList == null)
                    AppButton.Visibility = Visibility.Collapsed;
            }
            else
                AppButton.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Records this page as the last one in the app state. On a back navigation it clears the
        /// shared view model, so the next page does not reuse it. Any speech playback is stopped.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            PhoneApplicationService.Current.State["LastPage"] = "OneNewsPage";
            if (e.NavigationMode == NavigationMode.Back)
            {
                NavigationServices.CurrentViewModel = null;
            }
            SpeechServices.Stop();
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// Back first closes the video popup; otherwise, if YouTube.CancelPlay reports that it
        /// stopped playback, the back step is cancelled. The deep-link handling below still runs in
        /// that case.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (vidPopup.IsOpen)
            {
                e.Cancel = true;
                vidPopup.IsOpen = false;
            }
            else
            {
                if (YouTube.CancelPlay())
                {
                    e.Cancel = true;
                }
                // Deep-linked pages do not go back into the app stack normally: a comment link
                // returns to the previous page, if any, any other deep link goes to the main page;
                // the page navigates itself, so the key's own back navigation is cancelled.
                if (_isDeepLink)
                {
                    _isDeepLink = false;
                    e.Cancel = true;
                    if (_isFromComments && NavigationService.CanGoBack)
                    {
                        _isFromComments = false;
                        NavigationService.GoBack();
                    }
                    else
                        NavigationServices.NavigateToPage("MainPage");
                }
            }
            base.OnBackKeyPress(e);
        }

        /// <summary>
        /// Offline, the comment list is swapped for a message; online, this handler leaves the list
        /// as it is.
        /// </summary>
        private void Comments_Loaded(object sender, RoutedEventArgs e)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                NotComments.Text = "Нет подключения к интернету для получения комментариев";
                NotComments.Visibility = Visibility.Visible;
                CommentList.Visibility = Visibility.Collapsed;
                return;
            }
        }

        /// <summary>
        /// Any touch manipulation on the page dismisses the video popup.
        /// </summary>
        private void OnManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            if (vidPopup.IsOpen)
                vidPopup.IsOpen = false;
        }

        /// <summary>
        /// Pane 1 is the one comment deep links open, and the only pane that shows the comment bar;
        /// leaving pane 0 also closes the video popup. Indices other than 0–2 leave the bar as it
        /// is.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Panorama pano = (Panorama)sender;

            switch (pano.SelectedIndex)
            {
                case 0:
                    ApplicationBar.Opacity = 0.9;
                    ApplicationBar.IsVisible = false;
                    break;
                case 1:
                    if (vidPopup.IsOpen)
                        vidPopup.IsOpen = false;
                    ApplicationBar.Opacity = 0.9;
                    ApplicationBar.IsVisible = true;
                    break;
                case 2:
                    if (vidPopup.IsOpen)
                        vidPopup.IsOpen = false;
                    ApplicationBar.Opacity = 0.9;
                    ApplicationBar.IsVisible = false;
                    break;
            }
            SpeechServices.Stop();
        }

        /// <summary>
        /// Both jump handlers are guarded, so an empty or unloaded comment list leaves the scroll
        /// position unchanged.
        /// </summary>
        private void GoToFirst(object sender, EventArgs e)
        {
            if (PostModels.CommModel.Comments != null && PostModels.CommModel.Comments.Count > 0)
            {
                CommentList.ScrollTo(PostModels.CommModel.Comments.First());
            }
        }

        private void GoToLast(object sender, EventArgs e)
        {
            if (PostModels.CommModel.Comments != null && PostModels.CommModel.Comments.Count > 0)
            {
                CommentList.ScrollTo(PostModels.CommModel.Comments.Last());
            }
        }

        /// <summary>
        /// Offline, a message is shown instead of refreshing, so the current comments stay on
        /// screen.
        /// </summary>
        private void refreshComments(object sender, EventArgs e)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show("Нет подключения к интернету для подгрузки комментариев");
                return;
            }
            PostModels.CommModel.Refresh();
        }

        /// <summary>
        /// Called as the comment box grows. Below 210 px the scroller grows with it and the list's
        /// bottom margin keeps the list clear, for example a height of 100 gives a margin of 165.
        /// From 210 px on, the scroller stops growing and scrolls to its end so the caret line
        /// stays visible.
        /// </summary>
        private void sizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.NewSize.Height >= 210)
            {
                ComTextScroller.ScrollToVerticalOffset(ComTextScroller.ScrollableHeight);
            }
            else
            {
                Thickness CommListMargin = CommentList.Margin;
                CommListMargin.Bottom = e.NewSize.Height + 65;
                CommentList.Margin = CommListMargin;
                ComTextScroller.Height = e.NewSize.Height;
            }
        }

        /// <summary>
        /// Losing focus returns an expanded bar to minimized; a bar already minimized is left
        /// alone.
        /// </summary>
        private void uncommenting(object sender, RoutedEventArgs e)
        {
            if (ApplicationBar.Mode == ApplicationBarMode.Default)
                ApplicationBar.Mode = ApplicationBarMode.Minimized;
        }

        /// <summary>
        /// On focus, send is disabled first. A user who is not logged in is offered the AuthSetup
        /// page, and navigation errors are logged rather than thrown. For a logged-in user both
        /// branches enable send, expand the bar and set commentComposing; only the first focus also
        /// sets composing.
        /// </summary>
        private void commenting(object sender, RoutedEventArgs e)
        {
            this.txtNewComment.Background = new SolidColorBrush(Colors.Transparent);
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            if (!App.getCommentHelper().isLoggedIn())
            {
                MessageBoxResult messageBoxResult = MessageBox.Show("Вы должны быть авторизованы для комментирования. Нажмите ОК, если вы хотите войти на NewsPortal", "Учетная запись", MessageBoxButton.OKCancel);
                if (messageBoxResult == MessageBoxResult.OK)
                {
                    try
                    {
                        NavigationServices.NavigateToPage("AuthSetup");
                    }
                    catch (Exception err)
                    {
                        AppLogs.WriteError("commenting", err.ToString());
                    }
                }
            }
            else
            {
                if (composing)
                {
                    (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
                    if (this.ApplicationBar.Mode == ApplicationBarMode.Minimized)
                    {
                        this.ApplicationBar.Mode = ApplicationBarMode.Default;
                    }
                    commentComposing = true;
                }
                else
                {
                    (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
                    this.composing = true;
                    this.ApplicationBar.Mode = ApplicationBarMode.Default;
                    commentComposing = true;
                }
            }
        }

        /// <summary>
        /// Focus moves to the page so the text box gives up focus before sending. Send is disabled
        /// until commentSent or commentFailed enables it again, which blocks double sends. The page
        /// itself is passed to the helper along with the post id, text and reply target.
        /// </summary>
        private void sendComment(object sender, EventArgs e)
        {
            this.Focus();
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = false;
            if (commentComposing)
            {
                PostModels.CommModel.ProgressBarVisibility = Visibility.Visible;
                CommHelper commentHelper = App.getCommentHelper();
                if (commentHelper.isLoggedIn())
                {
                    commentHelper.sendComment(PostModels.PostModel.SelectedItem.PId, txtNewComment.Text, replyCid, this);
                }
            }
        }

        /// <summary>
        /// Resets the compose area: progress hidden, list margin back to 130, text and reply target
        /// cleared. It then reloads the comments and scrolls to the new one.
        /// </summary>
        public async void commentSent(CommentResponse response)
        {
            PostModels.CommModel.ProgressBarVisibility = Visibility.Collapsed;
            Thickness CommListMargin = CommentList.Margin;
            CommListMargin.Bottom = 130;
            CommentList.Margin = CommListMargin;
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
            txtNewComment.Text = "";
            ComTextScroller.Height = txtNewComment.Height;
            replyCid = null;
            txtReply.Visibility = Visibility.Collapsed;
            await PostModels.CommModel.RefreshItems();
            // count is the 1-based position of the comment matching response.cid, or the item
            // count when none matches, so the scroll then lands on the last comment. For example a
            // match at index 2 gives count 3 and scrolls to Comments[2]; an empty list gives 0 and
            // no scroll.
            int count = 0;
            foreach (ComSchema comment in CommentList.ItemsSource)
            {
                count++;
                if (comment.CId == response.cid)
                {
                    break;
                }
            }
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                if (count > 0)
                {
                    CommentList.ScrollTo(PostModels.CommModel.Comments[count - 1]);
                }
            });
        }

        /// <summary>
        /// The reply can be started from a grid, a context menu item or a button; the sender's type
        /// name chooses the cast, and its Tag must hold the target comment's CId.
        /// </summary>
        private void SetReply(object sender, RoutedEventArgs e)
        {
            string clicked = sender.ToString();
            this.txtReply.Visibility = Visibility.Visible;
            try
            {
                if (clicked.Contains("Controls.Grid"))
                {
                    replyCid = ((Grid)sender).Tag.ToString();
                }
                else if (clicked.Contains("Controls.MenuItem"))
                {
                    replyCid = ((MenuItem)sender).Tag.ToString();
                }
                else
                {
                    replyCid = ((Button)sender).Tag.ToString();
                }
            }
            catch (Exception err)
            {
                if (clicked.Contains("Controls.Grid"))
                {
                    replyCid = ((Grid)sender).Tag.ToString();
                }
                else if (clicked.Contains("Controls.MenuItem"))
                {
                    replyCid = ((MenuItem)sender).Tag.ToString();
                }
                else
                {
                    replyCid = ((Button)sender).Tag.ToString();
                }
                AppLogs.WriteError("commenting", err.ToString());
            }

            // The caption names the author of the comment whose CId matches; tapping the caption
            // runs StopReply. Focusing the text box then starts the usual commenting flow.
            string replyUser = "Ответить ";
            foreach (ComSchema cmt in this.CommentList.ItemsSource)
            {
                if (cmt.CId.Equals(this.replyCid))
                {
                    replyUser += cmt.CAuthor + " (нажмите для отмены)";
                    break;
                }
            }
            txtReply.Text = replyUser;
            txtNewComment.Focus();
        }

        /// <summary>
        /// Cancels the reply, so the next comment is sent as a top-level one.
        /// </summary>
        private void StopReply(object sender, System.Windows.Input.GestureEventArgs e)
        {
            replyCid = null;
            this.txtReply.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Hides progress and re-enables send; the typed text and reply target are kept, so the
        /// user can send again after reading the helper's message.
        /// </summary>
        public void commentFailed(CommentResponse response)
        {
            PostModels.CommModel.ProgressBarVisibility = Visibility.Collapsed;
            (this.ApplicationBar.Buttons[0] as ApplicationBarIconButton).IsEnabled = true;
            MessageBox.Show("Ошибка отправки комментария: " + response.msg + " пожалуйста попробуйте еще раз", "Ошибка комментирования", MessageBoxButton.OK);
        }

        /// <summary>
        /// Opens the mobile YouTube watch page for youtubeid in the browser; an
        /// InvalidOperationException from Show is ignored.
        /// </summary>
        public void ShowWebsite()
        {
            string url = "http://m.youtube.com/watch?v=" + youtubeid;
            WebBrowserTask wbt = new WebBrowserTask();
            wbt.Uri = new Uri(url, UriKind.Absolute);
            try
            {
                wbt.Show();
            }
            catch (InvalidOperationException)
            {
            }
        }

        /// <summary>
        /// The button's Tag picks the player: "ystand" plays in-app at 480p and shows any error,
        /// "ybrowser" opens the web page, and any other tag hands a vnd.youtube: URI to the system
        /// launcher.
        /// </summary>
        private async void PlayVideo(object sender, RoutedEventArgs e)
        {
            vidPopup.IsOpen = false;
            string player = ((Button)sender).Tag.ToString();
            if (player.Equals("ystand"))
            {
                try
                {
                    await YouTube.PlayWithPageDeactivationAsync(youtubeid, true, YouTubeQuality.Quality480P);
                }
                catch (Exception exc)
                {
                    MessageBox.Show(exc.Message);
                }
            }
            else if (player.Equals("ybrowser"))
            {
                ShowWebsite();
            }
            else
            {
                await Windows.System.Launcher.LaunchUriAsync(new Uri("vnd.youtube:" + youtubeid));
            }
        }

        /// <summary>
        /// A YouTube thumbnail takes the 11 characters after "/vi/" as the video id and opens the
        /// player popup; for example ".../vi/abcdefghijk/0.jpg" gives "abcdefghijk". Any other
        /// image opens ImageViewer with its URL-encoded address.
        /// </summary>
        private void HTMLViewer_ImageClick(object sender, MSPToolkit.Controls.ImageClickEventArgs e)
        {
            Image image = sender as Image;
            string source = ((BitmapImage)image.Source).UriSource.ToString();

            if (!string.IsNullOrEmpty(source))
            {
                if (source.Contains("youtube.com"))
                {
                    vidPopup.IsOpen = true;
                    youtubeid = source.Substring(source.LastIndexOf("/vi/")+4, 11);
                }
                else
                {
                    NavigationServices.NavigateToPage("ImageViewer", "url=" + System.Net.HttpUtility.UrlEncode(source));
                }
            }
        }

        /// <summary>
        /// Plays the button's own video id; on failure the system tray progress indicator is hidden
        /// and the error message is shown.
        /// </summary>
        private async void OnButtonClick(object sender, RoutedEventArgs e)
        {
            MyToolkit.Controls.YouTubeButton youTubeButton = (MyToolkit.Controls.YouTubeButton)sender;

            try
            {
                await YouTube.PlayWithPageDeactivationAsync(youTubeButton.YouTubeID, true, YouTubeQuality.Quality480P);
            }
            catch (Exception exc)
            {
                Microsoft.Phone.Shell.SystemTray.ProgressIndicator.IsVisible = false;
                MessageBox.Show(exc.Message);
            }
        }

        private void SearchMarketLinks(string content)
        {
            string appurl = null;
            // Each pass cuts one "windowsphone.com/" link out of the remaining text and continues
            // from the closing quote onward; a link that no quote follows ends the search.
            for (string cont = content; cont.ToLower().Contains("windowsphone.com/"); cont = appurl)
            {
                int linkIndFirst = cont.IndexOf("windowsphone.com/", StringComparison.OrdinalIgnoreCase);
                int linkInd = cont.IndexOf("\"", linkIndFirst);
                if (linkInd > 0)
                {
                    appurl = cont.Substring(linkInd);
                    cont = cont.Substring(linkIndFirst, linkInd - linkIndFirst);
                    string appid = GetAppId(cont);
                    if (AppsList == null)
                        AppsList = new ObservableCollection<MarketPlaceApp>();
                    MarketPlaceApp market = new MarketPlaceApp(appid);
                    // Each occurrence is added, so a post that repeats the same link lists it more
                    // than once.
                    AppsList.Add(market);
                }
                else
                    break;
            }
        }

        /// <summary>
        /// Extracts a store id from a link by three patterns, tried in this order: an "id="
        /// parameter, an "appid=" parameter, or an "/app/" path. It returns null when none applies
        /// or the id comes out empty.
        /// </summary>
        private string GetAppId(string url)
        {
            // HTML entities are decoded before URL escapes so that an "&amp;" in the markup
            // becomes a real "&" separator; everything is lowered before searching.
            url = HttpUtility.HtmlDecode(url);
            url = HttpUtility.UrlDecode(url);
            url = url.ToLower();
            if (url.Contains("id="))
            {
                // The id runs from the last "id=" to the end of the lowered, decoded link, then is
                // cut at the first "&", else "#", else ">"; only one terminator is applied, by that
                // priority.
                string appid = url.Substring(url.LastIndexOf("id=") + 3, url.Length - (url.LastIndexOf("id=") + 3));
                if (appid.Contains("&"))
                {
                    appid = appid.Substring(0, appid.IndexOf("&"));
                }
                else if (appid.Contains("#"))
                {
                    appid = appid.Substring(0, appid.IndexOf("#"));
                }
                else if (appid.Contains(">"))
                {
                    appid = appid.Substring(0, appid.IndexOf(">"));
                }
                if (appid.Length > 0)
                {
                    return appid;
                }
            }
            else if (url.Contains("appid="))
            {
                string appid = url.Substring(url.LastIndexOf("appid=") + 6, url.Length - (url.LastIndexOf("appid=") + 6));
                if (appid.Contains("&"))
                {
                    appid = appid.Substring(0, appid.IndexOf("&"));
                }
                else if (appid.Contains("#"))
                {
                    appid = appid.Substring(0, appid.IndexOf("#"));
                }
                else if (appid.Contains(">"))
                {
                    appid = appid.Substring(0, appid.IndexOf(">"));
                }
                if (appid.Length > 0)
                {
                    return appid;
                }
            }
            else if (url.Contains("/app/"))
            {
                // The id is the last path segment without its query; for example
                // ".../app/name/1234?x=1" gives "1234?x=1" and then "1234".
                string appid = url.Substring(url.LastIndexOf("/") + 1, url.Length - (url.LastIndexOf("/") + 1));
                if (appid.Contains("?"))
                {
                    appid = appid.Substring(0, appid.IndexOf("?"));
                }
                if (appid.Length > 0)
                {
                    return appid;
                }
            }
            return null;
        }

        /// <summary>
        /// Finds the first "windowsphone.com/" link on a lowered copy and cuts the same span from
        /// the original text, up to the next quote. It returns null when there is no link or no
        /// closing quote.
        /// </summary>
        private string GetAppLink(string content)
        {
            string lowcase = content.ToLower();
            if (lowcase.Contains("windowsphone.com/"))
            {
                int linkIndFirst = lowcase.IndexOf("windowsphone.com/");
                int linkInd = lowcase.IndexOf("\"", linkIndFirst);
                if (linkInd > 0)
                {
                    return content.Substring(linkIndFirst, linkInd - linkIndFirst);
                }
            }
            return null;
        }

        /// <summary>
        /// With more than one app the MarketLinks page lists them, with none an error message is
        /// shown, and with exactly one the store detail task opens its id. A FormatException means
        /// the store task rejected that id, so the user is told to follow the link by hand; an
        /// InvalidOperationException is ignored.
        /// </summary>
        private void Down_App(object sender, RoutedEventArgs e)
        {
            if (AppsList != null && AppsList.Count > 1)
            {
                try
                {
                    this.NavigationService.Navigate(new Uri("/Views/more/MarketLinks.xaml", UriKind.Relative));
                }
                catch (InvalidOperationException)
                {
                }
            }
            else if (AppsList == null)
            {
                MessageBox.Show("Извините, что-то пошло не так, вернитесь на главный экран и попробуйте еще раз", "Ошибка ссылок", MessageBoxButton.OK);
            }
            else
            {
                appUrl = AppsList[0].appID;
                MarketplaceDetailTask mpTask = new MarketplaceDetailTask();
                mpTask.ContentIdentifier = appUrl;
                try
                {
                    mpTask.Show();
                }
                catch (InvalidOperationException)
                {
                }
                catch (FormatException)
                {
                    MessageBox.Show("Ссылка на приложение, найденная в этой новости не правильная, пожалуйста откройте новость в браузере и перейдите по ссылке вручную", "Ошибка парсинга", MessageBoxButton.OK);
                }
            }
        }

        /// <summary>
        /// Opening the source, sharing and saving to Pocket all act on the currently selected post;
        /// Pocket receives only its permalink and title.
        /// </summary>
        private void GoTo_Source(object sender, RoutedEventArgs e)
        {
            PostModels.PostModel.GoToSource();
        }

        private void Share_Item(object sender, RoutedEventArgs e)
        {
            PostModels.PostModel.shareItem(PostModels.PostModel.SelectedItem.Title, PostModels.PostModel.SelectedItem.Teaser, PostModels.PostModel.SelectedItem.PermaLink, PostModels.PostModel.SelectedItem.ImageUrl);
        }

        private void Pocket_Item(object sender, RoutedEventArgs e)
        {
            PocketHelper.AddItemToPocket(PostModels.PostModel.SelectedItem.PermaLink, null, PostModels.PostModel.SelectedItem.Title, null, null);
        }
    }
}
