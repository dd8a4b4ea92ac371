/*
 * Lists BingSchema items from NoticiasDataSource and has no detail page of its own. Both clicking
 * an item and NavigateToSelectedItem read the current item and open the URI in its Link field
 * through NavigationServices.NavigateTo. Refresh is shown only on the list view.
 */
using AppStudio.Data;
using AppStudio.Services;
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;

namespace AppStudio.ViewModels
{
    public class NoticiasViewModel : ViewModelBase<BingSchema>
    {
        protected override string CacheKey
        {
            get
            {
                return "NoticiasDataSource";
            }
        }
        private RelayCommandEx<BingSchema> itemClickCommand;
        public RelayCommandEx<BingSchema> ItemClickCommand
        {
            get
            {
                // Lazily created and then reused.
                return itemClickCommand = itemClickCommand ?? new RelayCommandEx<BingSchema>(item =>
                {
                    AppStudio.Services.NavigationServices.CurrentViewModel = this;
                    SelectedItem = item;
                    // Reads the current item after SelectedItem has been set; a null result skips
                    // navigation.
                    var currentItem = GetCurrentItem();
                    // The Uri constructor throws if Link is null or not a valid absolute URI
                    // string.
                    if (currentItem != null) { NavigationServices.NavigateTo(new Uri(currentItem.GetValue("Link"))); }
                });
            }
        }

        protected override AppStudio.Data.IDataSource<BingSchema> CreateDataSource()
        {
            return new AppStudio.Data.NoticiasDataSource();
        }

        public override Visibility RefreshVisibility
        {
            get
            {
                // Visible only for the list view; any other view type returns Collapsed.
                switch (ViewType)
                {
                    case AppStudio.ViewModels.ViewTypes.List:
                        return Windows.UI.Xaml.Visibility.Visible;
                }
                return Windows.UI.Xaml.Visibility.Collapsed;
            }
        }

        public override void NavigateToSectionList()
        {
            NavigationServices.NavigateToPage("NoticiasList", null);
        }

        protected override void NavigateToSelectedItem()
        {
            // Same lookup as the click command, so an absent current item leaves the view where it
            // is.
            var currentItem = GetCurrentItem();
            if (currentItem != null) { NavigationServices.NavigateTo(new Uri(currentItem.GetValue("Link"))); }
        }
    }
}
