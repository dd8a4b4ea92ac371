/*
 * Shows a comment list bound to the static ClistModels and loads more comments page by page as the
 * user scrolls. The first load runs when the page is navigated to; after that, realizing the last
 * list item starts a background LoadMore. ModelsMore then copies the fetched comments into the
 * bound list on the UI thread. IsLoading, guarded by loadLock, allows only one such fetch at a
 * time. Taps on a post or comment open Section1Detail with a PostID query, and tiles open a
 * settings page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using Microsoft.Phone.Tasks;
using System.Windows.Threading;
using AppStudio.Controls;
using AppStudio.Services;
using AppStudio.Data;
using PocketWP;
using System.Windows.Input;
using Microsoft.Phone.Scheduler;
using System.ComponentModel;
using Microsoft.Phone.Net.NetworkInformation;
using System.Threading.Tasks;

namespace AppStudio
{
    public partial class CommentsList : PhoneApplicationPage
    {
        bool _isDeepLink = false;
        /// <summary>
        /// Set when a page fetch starts and cleared in ModelsMore; while it is true, realizing the
        /// last item starts nothing.
        /// </summary>
        public bool IsLoading;
        /// <summary>
        /// Static, so every constructor call replaces it and other code reading
        /// CommentsList.ClistModels sees the newest page's model.
        /// </summary>
        public static ComListViewModels ClistModels { get; private set; }
        /// <summary>
        /// Makes the IsLoading check and set in CList_ItemRealized one step, so two realizations
        /// cannot both start a fetch.
        /// </summary>
        private Object loadLock = new Object();
        
        
        public CommentsList()
        {
            InitializeComponent();
            ClistModels = new ComListViewModels();
        }
        

        protected override async void OnNavigatedTo(NavigationEventArgs e)
        {
            // Opened with nothing to go back to (a deep link): back goes to the main page.
            if (e.NavigationMode == NavigationMode.New)
                _isDeepLink = !NavigationService.CanGoBack;
            ClistModels.SetComListViewType(ViewTypes.List);
            this.DataContext = ClistModels;
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                // Offline, nothing is loaded here and CList_Loaded shows the no-connection
                // message. base.OnNavigatedTo runs only after this await finishes.
                await ClistModels.LoadData(NetworkInterface.GetIsNetworkAvailable());
            }
           
            base.OnNavigatedTo(e);
        }

        
        private void CList_Loaded(object sender, RoutedEventArgs e)
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show("Нет подключения к интернету");
            }
            // Paging starts only once the list has loaded and the handler is attached here, once
            // however often the page loads.
            CList.ItemRealized -= CList_ItemRealized;
            CList.ItemRealized += CList_ItemRealized;
        }


        private void CList_ItemRealized(object sender, ItemRealizationEventArgs e)
        {
            lock (loadLock)
            {
                // Fires only for a data item whose content equals the last element of ItemsSource;
                // with 20 items, realizing index 19 starts the next fetch.
                if (!IsLoading && e.ItemKind == LongListSelectorItemKind.Item && (e.Container.Content as ClistSchema).Equals(CList.ItemsSource[CList.ItemsSource.Count - 1]))
                {
                    IsLoading = true;
                    ClistModels.CListModel.ProgressBarVisibility = Visibility.Visible;
                    // The next page follows the page of the last comment held: if it came from
                    // page 2, compage becomes "3".
                    int nextPage = ClistModels.CListModel.Comments.Last().ComPage + 1;
                    // Set before the task starts, so the value is in place when LoadMore runs.
                    SourceMoreComListContent.compage = nextPage.ToString();
                    Task.Factory.StartNew(async () =>
                    {
                        await ClistModels.LoadMore(NetworkInterface.GetIsNetworkAvailable());
                        // LoadMore runs off the UI thread, so the merge into the bound collection
                        // is sent back through the Dispatcher.
                        this.Dispatcher.BeginInvoke(new Action(ModelsMore));
                    });
                }
            }
        }

        private void ModelsMore()
        {
            // On no result or a lost connection, the progress bar hides and IsLoading clears, so
            // realizing the last item again retries.
            if (ClistModels.CListMoreModel.Comments == null || !NetworkInterface.GetIsNetworkAvailable())
            {
                ClistModels.CListModel.ProgressBarVisibility = Visibility.Collapsed;
                IsLoading = false;
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    MessageBox.Show("Нет подключения к интернету для подгрузки комментариев");
                }
                return;
            }
            // Copies each fetched comment field by field into a new ClistSchema, so any field
            // added to ClistSchema must also be copied here.
            foreach (ClistSchema wi in ClistModels.CListMoreModel.Comments)
            {
                ClistSchema newCList = new ClistSchema();
                newCList.PostId = wi.PostId;
                newCList.PostTitle = wi.PostTitle;
                newCList.ComId = wi.ComId;
                newCList.ComAuthor = wi.ComAuthor;
                newCList.ComContent = wi.ComContent;
                newCList.ComAvatar = wi.ComAvatar;
                newCList.ComDate = wi.ComDate;
                newCList.IType = wi.IType;
                newCList.ComPage = wi.ComPage;
                ClistModels.CListModel.Comments.Add(newCList);
            }
            ClistModels.CListModel.ProgressBarVisibility = Visibility.Collapsed;
            IsLoading = false;
            ClistModels.CListMoreModel.Comments.Clear();
        }
        
        
        /// <summary>
        /// After a deep link, Back goes to MainPage, in place of the key's own back navigation, and
        /// the flag resets, so this happens once.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (_isDeepLink)
            {
                _isDeepLink = false;
                e.Cancel = true;
                NavigationServices.NavigateToPage("MainPage", "");
            }
        }
        
        private void GoToPage(object sender, System.Windows.Input.GestureEventArgs e)
        {
            String tag = ((StackPanel)sender).Tag.ToString();
            NavigationServices.NavigateToSettingsPage(tag, "");
        }

        private void GoToSingle(object sender, System.Windows.Input.GestureEventArgs e)
        {
            String tag = ((TextBlock)sender).Tag.ToString();
            String query = "PostID=" + tag;
            NavigationServices.NavigateToPage("Section1Detail", query);
        }

        private void GoToComment(object sender, RoutedEventArgs e)
        {
            String postId = null;
            String comId = null;
            string clicked = sender.ToString();
            // Grid.ToString gives its type name, which tells the two senders apart. A Grid holds
            // the post id in its own Tag and the comment id in its parent Grid's Tag. A MenuItem
            // holds the post id in its Tag and the comment id in its parent ContextMenu's Tag.
            if (clicked.Contains("Controls.Grid"))
            {
                 Grid grid = (Grid)sender;
                 postId = grid.Tag.ToString();
                 comId = ((Grid)grid.Parent).Tag.ToString();
            }
            else
            {
                MenuItem menuItem = (MenuItem)sender;
                postId = menuItem.Tag.ToString();
                comId = ((ContextMenu)menuItem.Parent).Tag.ToString();
            }

            // Example: postId "12" and comId "345" give "PostID=12&ComID=345".
            String query = "PostID=" + postId + "&ComID=" + comId;
            NavigationServices.NavigateToPage("Section1Detail", query);
        }
        
    }
}
