/*
 * Serves YouTubeSchema items for one section from InformeseVisualmenteDataSource, cached by the
 * base class under its own key. Clicking an item records this instance in
 * NavigationServices.CurrentViewModel and its SelectedItem, then opens InformeseVisualmenteDetail.
 * That page casts the shared view model back and switches it to the detail view type. On the
 * detail view only the go-to-source action is shown, and refresh is shown only on the list view.
 */
using AppStudio.Data;
using AppStudio.Services;
using System.Collections.Generic;
using Windows.UI.Xaml;

namespace AppStudio.ViewModels
{
    public class InformeseVisualmenteViewModel : ViewModelBase<YouTubeSchema>
    {
        protected override string CacheKey
        {
            get
            {
                return "InformeseVisualmenteDataSource";
            }
        }
        private RelayCommandEx<YouTubeSchema> itemClickCommand;
        public RelayCommandEx<YouTubeSchema> ItemClickCommand
        {
            get
            {
                // Created on first access and cached in the field, so the same command is returned
                // every time.
                return itemClickCommand = itemClickCommand ?? new RelayCommandEx<YouTubeSchema>(item =>
                {
                    // The detail page's OnNavigatedTo reads this value, so it must be set before
                    // NavigateToPage.
                    AppStudio.Services.NavigationServices.CurrentViewModel = this;
                    SelectedItem = item;
                    NavigationServices.NavigateToPage("InformeseVisualmenteDetail", item);
                });
            }
        }

        protected override AppStudio.Data.IDataSource<YouTubeSchema> CreateDataSource()
        {
            return new AppStudio.Data.InformeseVisualmenteDataSource();
        }





        public override Visibility GoToSourceVisibility
        {
            get
            {
                if (ViewType == AppStudio.ViewModels.ViewTypes.Detail)
                {
                    return Windows.UI.Xaml.Visibility.Visible;
                }
                return Windows.UI.Xaml.Visibility.Collapsed;
            }
        }

        protected override void GoToSource()
        {
            // The brace-wrapped string is handed unchanged to the base GoToSource overload.
            GoToSource("{ExternalUrl}");
        }



        public override Visibility RefreshVisibility
        {
            get
            {
                // Only the list view offers refresh; the detail view falls through to Collapsed.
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
            NavigationServices.NavigateToPage("InformeseVisualmenteList", null);
        }

        protected override void NavigateToSelectedItem()
        {
            // Passes null as parameter; the detail page ignores the parameter and takes the view
            // model from NavigationServices instead.
            NavigationServices.NavigateToPage("InformeseVisualmenteDetail", null);
        }
    }
}
