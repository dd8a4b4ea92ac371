/*
 * Drives the list and detail screens of one section with EquipoSchema items from an
 * EquipoDataSource, which the base class obtains through CreateDataSource and files under
 * CacheKey. Clicking an item records this instance in NavigationServices.CurrentViewModel and its
 * SelectedItem, then opens EquipoDetail with the item as parameter. Every visibility override
 * depends on ViewType. Pin, share and text-to-speech appear only on the detail view, and refresh
 * appears only on the list view.
 */
using AppStudio.Data;
using AppStudio.Services;
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;

namespace AppStudio.ViewModels
{
    public class EquipoViewModel : ViewModelBase<EquipoSchema>
    {
        /// <summary>
        /// Constant cache key, distinct from the keys of the other sections in this document.
        /// </summary>
        protected override string CacheKey
        {
            get
            {
                return "EquipoDataSource";
            }
        }
        private RelayCommandEx<EquipoSchema> itemClickCommand;
        public RelayCommandEx<EquipoSchema> ItemClickCommand
        {
            get
            {
                // Lazily created once; later reads return the stored command.
                return itemClickCommand = itemClickCommand ?? new RelayCommandEx<EquipoSchema>(item =>
                {
                    // The view model is published before navigation so the next page can read this
                    // instance rather than create a new one.
                    AppStudio.Services.NavigationServices.CurrentViewModel = this;
                    SelectedItem = item;
                    NavigationServices.NavigateToPage("EquipoDetail", item);
                });
            }
        }

        protected override AppStudio.Data.IDataSource<EquipoSchema> CreateDataSource()
        {
            return new AppStudio.Data.EquipoDataSource();
        }





        public override Visibility PinToStartVisibility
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

        protected override void PinToStart()
        {
            // The tile opens EquipoDetail; the placeholder strings pass through unchanged to the
            // base PinToStart overload.
            PinToStart("EquipoDetail", "{DefaultTitle}", "{DefaultSummary}", "{DefaultImageUrl}");
        }
        public override Visibility ShareItemVisibility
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

        public override Visibility TextToSpeechVisibility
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

        protected override async void TextToSpeech()
        {
            // Reads the Name field aloud, unlike the catalogue section, which speaks Description.
            await SpeakText("Name");
        }



        public override Visibility RefreshVisibility
        {
            get
            {
                // A switch with the single case List; Detail and any other value return Collapsed.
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
            NavigationServices.NavigateToPage("EquipoList", null);
        }

        protected override void NavigateToSelectedItem()
        {
            // Navigates with a null parameter, unlike ItemClickCommand, which passes the clicked
            // item.
            NavigationServices.NavigateToPage("EquipoDetail", null);
        }
    }
}
