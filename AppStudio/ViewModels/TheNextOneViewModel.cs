using AppStudio.Data;
using AppStudio.Services;
using System;
using Windows.UI.Xaml;

namespace AppStudio.ViewModels
{
    /// <summary>
    /// Class TheNextOneViewModel.
    /// </summary>
    public class TheNextOneViewModel : ViewModelBase<TheNextOneSchema>
    {
        /// <summary>
        /// The item click command
        /// </summary>
        private RelayCommandEx<TheNextOneSchema> itemClickCommand;
        
        /// <summary>
        /// Gets the item click command.
        /// </summary>
        /// <value>The item click command.</value>
        public RelayCommandEx<TheNextOneSchema> ItemClickCommand
        {
            get
            {
                // The command is created lazily on the first read and reused afterwards, so every
                // binding receives one instance.
                if (itemClickCommand == null)
                {
                    itemClickCommand = new RelayCommandEx<TheNextOneSchema>((item) =>
                    {
                        // The clicked item is handed to the detail page as its navigation
                        // argument.
                        NavigationServices.NavigateToPage("TheNextOneDetail", item);
                    });  
                }

                return itemClickCommand;
            }
        }        

        /// <summary>
        /// Creates the data source.
        /// </summary>
        /// <returns>DataSourceBase&lt;TheNextOneSchema&gt;.</returns>
        protected override DataSourceBase<TheNextOneSchema> CreateDataSource()
        {
            // A new data source is built on each call.
            return new TheNextOneDataSource();
        }

        /// <summary>
        /// Gets the pin to start visibility.
        /// </summary>
        /// <value>The pin to start visibility.</value>
        public override Visibility PinToStartVisibility
        {
            get
            {
                // Pin is shown only for the detail view. Any other view type collapses it.
                return ViewType == ViewTypes.Detail ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Pins the specified item to start.
        /// </summary>
        protected override void PinToStart()
        {
            // "TheNextOneDetail" has to stay equal to the page name used by ItemClickCommand and
            // NavigateToSelectedItem. The brace-wrapped strings go through as literal text.
            PinToStart("TheNextOneDetail", "{DefaultTitle}", "{DefaultSummary}", "{DefaultImageUrl}");
        }    

        /// <summary>
        /// Gets the share item visibility.
        /// </summary>
        /// <value>The share item visibility.</value>
        public override Visibility ShareItemVisibility
        {
            get
            {
                return ViewType == ViewTypes.Detail ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Gets the text to speech visibility.
        /// </summary>
        /// <value>The text to speech visibility.</value>
        public override Visibility TextToSpeechVisibility
        {
            get
            {
                return ViewType == ViewTypes.Detail ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Texts to speech.
        /// </summary>
        protected async override void TextToSpeech()
        {
            // Only "Description" is listed, so that single value is what SpeakText receives.
            await SpeakText(new string[] { "Description" });
        }

        /// <summary>
        /// Navigates to section list.
        /// </summary>
        public override void NavigateToSectionList()
        {
            NavigationServices.NavigateToPage("TheNextOneList");
        }

        /// <summary>
        /// Navigates to selected item.
        /// </summary>
        protected override void NavigateToSelectedItem()
        {
            // In contrast to the item click command, no item accompanies this navigation.
            NavigationServices.NavigateToPage("TheNextOneDetail");
        }
    }
}
