/*
 * Code-behind for the main news list page. The constructor builds the application bar and reads a
 * saved comment auth value. OnNavigatedTo loads the list into the static MainViewModels, stores
 * the first item's PId and refreshes the Start tile. Scrolling to the last item pulls more entries
 * into SectionMoreModel on a background task, then copies them into Section1Model on the UI
 * thread, with IsLoading and loadLock keeping to one load at a time. Leaving the page or changing
 * selection stops speech playback.
 */
using System;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using AppStudio.Data;
using AppStudio.Services;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.ComponentModel;
using AppStudio.Views;


namespace AppStudio
{
    public partial class MainPage : PhoneApplicationPage
    {
        internal TextBlock MenuTitle;
        internal TextBlock ButCom;
        /// <summary>
        /// Persistent per-app key/value store; this page uses the keys "commentAuth", "LastPid" and
        /// "SetTile".
        /// </summary>
        private IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;

        public MainPage()
        {
            InitializeComponent();
            // The page's XAML must contain an element named MenuHeader, or the cast yields null
            // and the next line throws.
            this.MenuTitle = (TextBlock)this.FindName("MenuHeader");
            this.MenuTitle.Text = "меню";
            // When the key is absent, authCode stays null.
            if (settings.Contains("commentAuth"))
            {
                authCode = (string)settings["commentAuth"];
            }
             
            // MainViewModels is static, so each constructed MainPage replaces the instance every
            // reader of MainPage.MainViewModels shares.
            MainViewModels = new MainViewModels();

            var settingsMenu = new ApplicationBarMenuItem();
            settingsMenu.Text = "настройки";


            ApplicationBarIconButton refreshAppButton = new ApplicationBarIconButton();
            ApplicationBarIconButton pinToStartButton = new ApplicationBarIconButton();
            refreshAppButton.IconUri = new Uri("/Assets/Icons/Dark/Refresh.png", UriKind.Relative);
            refreshAppButton.Text = "обновить";
            pinToStartButton.IconUri = new Uri("/Assets/Icons/Dark/PinToStart.png", UriKind.Relative);
            pinToStartButton.Text = "закрепить";

            // A bar declared in XAML is reused; the Clear calls below drop whatever it held so
            // only these items remain.
            if (this.ApplicationBar == null)
                this.ApplicationBar = new ApplicationBar();

            this.ApplicationBar.Mode = ApplicationBarMode.Default;
            this.ApplicationBar.IsVisible = true;
            this.ApplicationBar.IsMenuEnabled = true;
            this.ApplicationBar.MenuItems.Clear();
            this.ApplicationBar.MenuItems.Add(settingsMenu);
            settingsMenu.Click += new EventHandler(settingsMenu_Click);
            this.ApplicationBar.Buttons.Clear();
            this.ApplicationBar.Buttons.Add(refreshAppButton);
            refreshAppButton.Click += new EventHandler(refreshAppButton_Click);
            this.ApplicationBar.Buttons.Add(pinToStartButton);
            pinToStartButton.Click += new EventHandler(pinToStartButton_Click);
        }

        public static MainViewModels MainViewModels { get; private set; }
        private string authCode { get; set; }
        private string uid { get; set; }

        protected async override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.NavigationService.RemoveBackEntry();
            // Set ViewType
            MainViewModels.SetViewType(ViewTypes.List);
            // Set the main page DataContext
            this.DataContext = MainViewModels;
            MainViewModels.UpdateAppBar();
            // Awaited so the Items checks below see the freshly loaded data; the current network
            // state is passed in rather than checked inside.
            await MainViewModels.LoadData(NetworkInterface.GetIsNetworkAvailable());


            // Tile and LastPid updates run only when at least one item loaded; an empty or null
            // list leaves both untouched.
            if (MainViewModels.Section1Model.Items != null && MainViewModels.Section1Model.Items.Count > 0)
            {
                // IsolatedStorageSettings.Add throws on an existing key, so the old value is
                // removed before adding the new one.
                if (this.settings.Contains("LastPid"))
                {
                    this.settings.Remove("LastPid");
                }
                this.settings.Add("LastPid", MainViewModels.Section1Model.Items[0].PId);
                this.settings.Save();
                // The presence of "SetTile", not its value, chooses between the item-based tile
                // update and the static tile.
                if (this.settings.Contains("SetTile"))
                {
                    App.clearTileCount("News", MainViewModels.Section1Model.Items, MainViewModels.Section1Model.Items.First().ImageUrl, true);
                }
                else
                {
                    TileRenderer.StaticTile();
                }
            }

            base.OnNavigatedTo(e);

        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Speech is stopped on leaving so reading does not continue behind another page.
            AppStudio.Services.SpeechServices.Stop();
            base.OnNavigatedFrom(e);
        }

        void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            AppStudio.Services.SpeechServices.Stop();
        }

        private void Main_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a network the page only warns; the load-more handler is still attached.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show("Нет подключения к интернету");
            }
            // ItemRealized is subscribed after the page has loaded, once however often it loads. It
            // drives the load-more on scroll.
            MainPostsList.ItemRealized -= lls_ItemRealized;
            MainPostsList.ItemRealized += lls_ItemRealized;
        }

        /// <summary>
        /// Set under loadLock when a load starts and cleared only inside the dispatcher callback,
        /// on both its exit paths, so realizations during a load are ignored.
        /// </summary>
        public bool IsLoading = false;
        private object loadLock = new object();
        void lls_ItemRealized(object sender, ItemRealizationEventArgs e)
        {
            lock (loadLock)
            {
                // Fires only for data items (not headers or footers) whose content equals the last
                // entry in ItemsSource, that is, when the list is scrolled to its end.
                if (!this.IsLoading && (e.ItemKind == LongListSelectorItemKind.Item && (e.Container.Content as RssSchema).Equals(MainPostsList.ItemsSource[MainPostsList.ItemsSource.Count - 1])))
                {
                    this.IsLoading = true;
                    MainViewModels.Section1Model.ProgressBarVisibility = Visibility.Visible;
                    int existingItemsCount = MainViewModels.Section1Model.Items.Count;
                    // The offset is the count already shown: with 20 items loaded it becomes "20",
                    // set on the static field before LoadMore runs.
                    SourceMoreContent.offset = existingItemsCount.ToString();

                    // LoadMore runs off the UI thread; everything touching bound collections and
                    // the progress bar is marshalled back through Dispatcher.BeginInvoke.
                    Task.Factory.StartNew(async () =>
                    {

                        await MainViewModels.LoadMore(NetworkInterface.GetIsNetworkAvailable());
                        this.Dispatcher.BeginInvoke(() =>
                        {
                            // A null result or lost network hides the progress bar and resets
                            // IsLoading so a later scroll to the end can retry.
                            if (MainViewModels.SectionMoreModel.Items == null || !NetworkInterface.GetIsNetworkAvailable())
                            {
                                MainViewModels.Section1Model.ProgressBarVisibility = Visibility.Collapsed;
                                this.IsLoading = false;

                                if (!NetworkInterface.GetIsNetworkAvailable())
                                {
                                    MessageBox.Show("Нет подключения к интернету для подгрузки новостей");
                                }
                                return;
                            }
                            foreach (RssSchema item in MainViewModels.SectionMoreModel.Items)
                            {
                                // Each entry is copied field by field, so Section1Model holds its
                                // own objects and is unaffected when SectionMoreModel is cleared
                                // below.
                                var copyItem = new RssSchema()
                                {
                                    PId = item.PId,
                                    PermaLink = item.PermaLink,
                                    Title = item.Title,
                                    Content = item.Content,
                                    Teaser = item.Teaser,
                                    ImageUrl = item.ImageUrl,
                                    ComNumber = item.ComNumber,
                                    PDay = item.PDay,
                                    PMonth = item.PMonth,
                                    Date = item.Date,
                                    Cats = item.Cats,
                                };
                                MainViewModels.Section1Model.Items.Add(copyItem);
                            }

                            MainViewModels.Section1Model.ProgressBarVisibility = Visibility.Collapsed;

                            this.IsLoading = false;

                            // Emptying the staging list after copying keeps the next load from
                            // re-adding these entries.
                            MainViewModels.SectionMoreModel.Items.Clear();
                        });
                    });


                }
            }
        }


        private void refreshAppButton_Click(object sender, EventArgs e)
        {
            // Refresh is skipped entirely when offline, leaving the current list in place.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                MessageBox.Show("Нет подключения к интернету для подгрузки новостей");
                return;
            }
            MainViewModels.Section1Model.Refresh();
        }

        private void pinToStartButton_Click(object sender, EventArgs e)
        {
            MainViewModels.Section1Model.PinToStart();
        }

        private void GoToComments(object sender, EventArgs e)
        {
            AppStudio.Services.NavigationServices.NavigateToPage("CommentsList", "");
        }

        private void settingsMenu_Click(object sender, EventArgs e)
        {
            AppStudio.Services.NavigationServices.NavigateToPage("Settings", "");
        }
    }
}
