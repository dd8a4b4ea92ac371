/*
 * Supplies the list and detail screens of one section with CatalogoSchema items taken from a
 * CatalogoDataSource, which the base class gets through CreateDataSource and files under CacheKey.
 * Clicking an item stores this instance in NavigationServices.CurrentViewModel and sets
 * SelectedItem before opening CatalogoDetail, so the next page can fetch the same view model and
 * selection. The visibility overrides all read ViewType. Pin, share and speech are shown only on
 * the detail view, and refresh only on the list view.
 */
using AppStudio.Data;
using AppStudio.Services;
using System;
using System.Collections.Generic;
using Windows.UI.Xaml;

namespace AppStudio.ViewModels
{
    public class CatalogoViewModel : ViewModelBase<CatalogoSchema>
    {
        /// <summary>
        /// Constant key handed to the base class; each view model in this document returns its own
        /// distinct string.
        /// </summary>
        protected override string CacheKey
        {
            get
            {
                return "CatalogoDataSource";
            }
        }
        private RelayCommandEx<CatalogoSchema> itemClickCommand;
        public RelayCommandEx<CatalogoSchema> ItemClickCommand
        {
            get
            {
                // Built on the first read and reused afterwards, so every binding gets the same
                // command instance.
                return itemClickCommand = itemClickCommand ?? new RelayCommandEx<CatalogoSchema>(item =>
                {
                    // Publishing this instance before navigating lets the page reached next fetch
                    // it from NavigationServices.CurrentViewModel.
                    AppStudio.Services.NavigationServices.CurrentViewModel = this;
                    SelectedItem = item;
                    NavigationServices.NavigateToPage("CatalogoDetail", item);
                });
            }
        }

        protected override AppStudio.Data.IDataSource<CatalogoSchema> CreateDataSource()
        {
            return new AppStudio.Data.CatalogoDataSource();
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
            // The tile targets the CatalogoDetail page; the brace-wrapped strings go unchanged to
            // the base overload.
            PinToStart("CatalogoDetail", "{DefaultTitle}", "{DefaultSummary}", "{DefaultImageUrl}");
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
            // Speaks the Description field, and only detail views show this action.
            await SpeakText("Description");
        }



        public override Visibility RefreshVisibility
        {
            get
            {
                // Only ViewTypes.List matches; every other view type falls through to Collapsed.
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
            NavigationServices.NavigateToPage("CatalogoList", null);
        }

        protected override void NavigateToSelectedItem()
        {
            // Passes null rather than the item, so the target page gets no navigation parameter
            // and must work from this view model's state.
            NavigationServices.NavigateToPage("CatalogoDetail", null);
        }
    }
}
