/*
 * View model for the photos section, which plugs a PhotosDataSource into the shared ViewModelBase
 * behaviour. Clicking an item navigates to PhotosDetail with that item. NavigateToSelectedItem
 * opens the same page with a null parameter instead. Pin, share and text-to-speech are visible
 * only when ViewType is Detail. Speech reads the Subtitle field, and NavigateToSectionList goes to
 * PhotosList.
 */
using AppStudio.Data;
using AppStudio.Services;
using System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;

namespace AppStudio.ViewModels
{
    public class PhotosViewModel : ViewModelBase<PhotosSchema>
    {
        #region Properties

        /// <summary>
        /// Created lazily on the first read of ItemClickCommand and reused afterwards, so every
        /// binding gets the same command instance.
        /// </summary>
        private RelayCommandEx<PhotosSchema> itemClickCommand;
        public RelayCommandEx<PhotosSchema> ItemClickCommand
        {
            get
            {
                var pageName = "PhotosDetail";
                return itemClickCommand ?? (itemClickCommand = new RelayCommandEx<PhotosSchema>((item) => { NavigationServices.NavigateToPage(pageName, item); }));
            }
        }

        #endregion

        #region Data methods
        protected override DataSourceBase<PhotosSchema> CreateDataSource()
        {
            return new PhotosDataSource();
        }

        #endregion

        #region UI visibility

        public override Visibility PinToStartVisibility
        {
            get
            {
                return ViewType == ViewTypes.Detail ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        protected override void PinToStart()
        {
            // The title, summary and image arguments are literal brace tokens, passed unchanged to
            // the base PinToStart.
            PinToStart("PhotosDetail", "{DefaultTitle}", "{DefaultSummary}", "{DefaultImageUrl}");
        }

        public override Visibility ShareItemVisibility
        {
            get
            {
                return ViewType == ViewTypes.Detail ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public override Visibility TextToSpeechVisibility
        {
            get
            {
                return ViewType == ViewTypes.Detail ? Visibility.Visible : Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Because this is async void, it returns at the first await, so callers can't wait for the
        /// speech to finish or catch its exceptions.
        /// </summary>
        protected async override void TextToSpeech()
        {
            await SpeakText("Subtitle");
        }

        public override void NavigateToSectionList()
        {
            NavigationServices.NavigateToPage("PhotosList", null);
        }

        #endregion

        protected override void NavigateToSelectedItem()
        {
            var pageName = "PhotosDetail";
            // Unlike ItemClickCommand, this passes null, so the detail page receives no item
            // argument from this route.
            NavigationServices.NavigateToPage(pageName, null);
        }

    }

}
