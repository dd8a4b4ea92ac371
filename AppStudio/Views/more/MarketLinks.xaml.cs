/*
 * Page listing apps from Section1Detail.AppsList. Tapping an entry opens its store detail page,
 * using the tapped panel's Tag as content identifier. On arrival it leaves at once if no post is
 * selected. The returning flag, set whenever the page is navigated away from, stops that check on
 * later arrivals.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using AppStudio.Resources;
using Microsoft.Phone.Tasks;
using System.Collections.ObjectModel;

namespace AppStudio
{
    public partial class MarketLinks :PhoneApplicationPage
    {
        public ObservableCollection<MarketPlaceApp> ListApps { get; set; }
        private bool returning = false;
        public MarketLinks()
        {
            InitializeComponent();
            // The property and the DataContext both refer to the same Section1Detail.AppsList
            // collection, so changes to it show in the list.
            ListApps = Section1Detail.AppsList;
            DataContext = Section1Detail.AppsList;
        }

        private void GoTo_Market(object sender, RoutedEventArgs e)
        {
            // The entry's StackPanel must carry the app identifier in its Tag; a null Tag would
            // throw here.
            string id = ((StackPanel)(sender)).Tag.ToString();
            MarketplaceDetailTask marketplaceDetailTask = new MarketplaceDetailTask();
            marketplaceDetailTask.ContentIdentifier = id;
            // An InvalidOperationException from Show is swallowed, leaving the page unchanged.
            try { marketplaceDetailTask.Show(); } catch (InvalidOperationException) { }
        }

        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // The page goes back itself, so the key's own back navigation is cancelled.
            NavigationService.GoBack();
            e.Cancel = true;
            base.OnBackKeyPress(e);
        }

        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            this.returning = true;
            base.OnNavigatedFrom(e);
        }
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Only the first arrival can bounce back; once returning is true, a missing selection
            // is ignored.
            if ((Section1Detail.PostModels.PostModel.SelectedItem == null) && (!returning))
            {
                try { NavigationService.GoBack(); } catch (InvalidOperationException) { };
            }
            base.OnNavigatedTo(e);
        }
    }
}
