using AppStudio.Data;
using AppStudio.Services;
using System;
using Windows.UI.Xaml;

namespace AppStudio.ViewModels
{
    /// <summary>
    /// Class DiaryViewModel.
    /// </summary>
    public class DiaryViewModel : ViewModelBase<DiarySchema>
    {
        /// <summary>
        /// The item click command
        /// </summary>
        private RelayCommandEx<DiarySchema> itemClickCommand;
        
        /// <summary>
        /// Gets the item click command.
        /// </summary>
        /// <value>The item click command.</value>
        public RelayCommandEx<DiarySchema> ItemClickCommand
        {
            get
            {
                // The command is built on the first read only, so every binding gets the same
                // instance.
                if (itemClickCommand == null)
                {
                    itemClickCommand = new RelayCommandEx<DiarySchema>((item) =>
                    {
                        // The clicked item goes to the detail page as the navigation argument.
                        NavigationServices.NavigateToPage("DiaryDetail", item);
                    });  
                }

                return itemClickCommand;
            }
        }        

        /// <summary>
        /// Creates the data source.
        /// </summary>
        /// <returns>DataSourceBase&lt;DiarySchema&gt;.</returns>
        protected override DataSourceBase<DiarySchema> CreateDataSource()
        {
            // A new data source is created on each call.
            return new DiaryDataSource();
        }

        /// <summary>
        /// Gets the pin to start visibility.
        /// </summary>
        /// <value>The pin to start visibility.</value>
        public override Visibility PinToStartVisibility
        {
            get
            {
                // Pinning is offered only in the detail view. Every other view type collapses the
                // button.
                return ViewType == ViewTypes.Detail ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Pins the specified item to start.
        /// </summary>
        protected override void PinToStart()
        {
            // "DiaryDetail" must stay the same page name used by ItemClickCommand and
            // NavigateToSelectedItem. The brace-wrapped strings are passed through as literal
            // text.
            PinToStart("DiaryDetail", "{DefaultTitle}", "{DefaultSummary}", "{DefaultImageUrl}");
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
            // Only the "Description" entry is named, so this is the single value handed to
            // SpeakText.
            await SpeakText(new string[] { "Description" });
        }

        /// <summary>
        /// Navigates to section list.
        /// </summary>
        public override void NavigateToSectionList()
        {
            NavigationServices.NavigateToPage("DiaryList");
        }

        /// <summary>
        /// Navigates to selected item.
        /// </summary>
        protected override void NavigateToSelectedItem()
        {
            // Unlike the item click command, this call passes no item to the detail page.
            NavigationServices.NavigateToPage("DiaryDetail");
        }
    }
}
