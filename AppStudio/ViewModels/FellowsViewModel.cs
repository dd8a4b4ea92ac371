using AppStudio.Data;
using AppStudio.Services;
using System;
using Windows.UI.Xaml;

namespace AppStudio.ViewModels
{
    /// <summary>
    /// Class FellowsViewModel.
    /// </summary>
    public class FellowsViewModel : ViewModelBase<FellowsSchema>
    {
        /// <summary>
        /// The item click command
        /// </summary>
        private RelayCommandEx<FellowsSchema> itemClickCommand;
        
        /// <summary>
        /// Gets the item click command.
        /// </summary>
        /// <value>The item click command.</value>
        public RelayCommandEx<FellowsSchema> ItemClickCommand
        {
            get
            {
                // The command is created only on the first read and then reused, so bindings
                // always see the same instance.
                if (itemClickCommand == null)
                {
                    itemClickCommand = new RelayCommandEx<FellowsSchema>((item) =>
                    {
                        // The clicked item becomes the navigation argument of the detail page.
                        NavigationServices.NavigateToPage("FellowsDetail", item);
                    });  
                }

                return itemClickCommand;
            }
        }        

        /// <summary>
        /// Creates the data source.
        /// </summary>
        /// <returns>DataSourceBase&lt;FellowsSchema&gt;.</returns>
        protected override DataSourceBase<FellowsSchema> CreateDataSource()
        {
            // Each call returns a new data source.
            return new FellowsDataSource();
        }

        /// <summary>
        /// Gets the pin to start visibility.
        /// </summary>
        /// <value>The pin to start visibility.</value>
        public override Visibility PinToStartVisibility
        {
            get
            {
                // The button is visible only in the detail view and collapsed in any other view
                // type.
                return ViewType == ViewTypes.Detail ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Pins the specified item to start.
        /// </summary>
        protected override void PinToStart()
        {
            // "FellowsDetail" must match the page name in ItemClickCommand and
            // NavigateToSelectedItem. The brace-wrapped strings are passed as literal text, not
            // filled in here.
            PinToStart("FellowsDetail", "{DefaultTitle}", "{DefaultSummary}", "{DefaultImageUrl}");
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
            // The array names only "Description", so that is the one value given to SpeakText.
            await SpeakText(new string[] { "Description" });
        }

        /// <summary>
        /// Navigates to section list.
        /// </summary>
        public override void NavigateToSectionList()
        {
            NavigationServices.NavigateToPage("FellowsList");
        }

        /// <summary>
        /// Navigates to selected item.
        /// </summary>
        protected override void NavigateToSelectedItem()
        {
            // No item is passed here, unlike the item click command, which sends the clicked item.
            NavigationServices.NavigateToPage("FellowsDetail");
        }
    }
}
