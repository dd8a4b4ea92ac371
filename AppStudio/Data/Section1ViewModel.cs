/*
 * Configures the news section's view model on ViewModelBase: it fixes the cache key, supplies
 * DataSource1DataSource as the item source, and forwards source, pin, share and detail navigation
 * to base-class helpers with fixed arguments.
 */
using AppStudio.Services;

namespace AppStudio.Data
{
    public class Section1ViewModel : ViewModelBase<RssSchema>
    {
        protected override string CacheKey
        {
            get { return "maincache"; }
        }

        protected override IDataSource<RssSchema> CreateDataSource()
        {
            return new DataSource1DataSource();
        }

        public override bool IsGoToSourceVisible
        {
            get { return ViewType == ViewTypes.Detail; }
        }

        public override void GoToSource()
        {
            GoToSource("{PermaLink}");
        }

        public override void PinToStart()
        {
            PinToStart("MainPage", "TileToShare", "messageToShare", "http://newsblog.example/wp-content/uploads/2014/06/942ef8e5-f191-4508-8361-3701cffb9d3b.png");
        }

        /// <summary>
        /// Forwards all four arguments unchanged to the base ShareItem, so callers can reach it
        /// through this public method.
        /// </summary>
        public void shareItem(string titleToShare, string messageToShare, string linkToShare, string imageToShare)
        {
            ShareItem(titleToShare, messageToShare, linkToShare, imageToShare);
        }

        protected override void NavigateToSelectedItem()
        {
            // An empty parameter string is passed, so no item identity travels with this
            // navigation.
            NavigationServices.NavigateToPage("Section1Detail", "");
        }
    }
}
