/*
 * View model for a single HTML content page backed by ThePlaceDataSource. ViewType is overridden
 * to always be Detail. As a result, the pin, share and text-to-speech visibility checks in this
 * class always return Visible. Pinning targets MainPage, and speech reads the Content field.
 */
using AppStudio.Data;
using AppStudio.Services;
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media.Imaging;

namespace AppStudio.ViewModels
{
    public class ThePlaceViewModel : ViewModelBase<HtmlSchema>
    {
        private RelayCommandEx<HtmlSchema> itemClickCommand;
        public RelayCommandEx<HtmlSchema> ItemClickCommand
        {
            get
            {
                // Uses an empty page name, so what a click opens depends on how
                // NavigationServices.NavigateToPage handles that name.
                return itemClickCommand ?? (itemClickCommand = new RelayCommandEx<HtmlSchema>((item) => { NavigationServices.NavigateToPage("", item); }));
            }
        }

        protected override DataSourceBase<HtmlSchema> CreateDataSource()
        {
            return new ThePlaceDataSource();
        }

        #region UI Visibility API

        /// <summary>
        /// The same ViewModel is used for list and detail, in XAML we should use this to set controls visibility property for each case
        /// </summary>
        public override ViewTypes ViewType
        {
            get
            {
                // Because this override replaces the base value, nothing that changes the base
                // view type affects this class's visibility properties.
                return ViewTypes.Detail; //This schema doesn't have List
            }
        }

        public override Visibility PinToStartVisibility
        {
            get
            {
                return ViewType == ViewTypes.Detail ? Visibility.Visible : Visibility.Collapsed;
            }
        }


        protected override void PinToStart()
        {
            // Pins MainPage with the literal title "the place", the "{Content}" token and an empty
            // string as the last argument.
            PinToStart("MainPage", "the place", "{Content}", "");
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
        /// Because this is async void, callers can't await completion, and any exception from
        /// SpeakText isn't returned to them.
        /// </summary>
        protected async override void TextToSpeech()
        {
            await SpeakText("Content");
        }

        #endregion
    }
}
