/*
 * Presents a single HtmlSchema page loaded from InicioIDADataSource. IsStaticData returns true and
 * the ViewType getter always returns Detail. Because of that, all three Detail checks below always
 * yield Visible, so pin, share and speech are always offered. PinToStart points the tile at
 * MainPage with a literal title and the Content field.
 */
using AppStudio.Data;
using AppStudio.Services;
using System;
using Windows.UI.Xaml;

namespace AppStudio.ViewModels
{
    public class InicioIDAViewModel : ViewModelBase<HtmlSchema>
    {
        protected override string CacheKey
        {
            get
            {
                return "InicioIDADataSource";
            }
        }
        private RelayCommandEx<HtmlSchema> itemClickCommand;
        public RelayCommandEx<HtmlSchema> ItemClickCommand
        {
            get
            {
                // Built once on first read and reused afterwards.
                return itemClickCommand = itemClickCommand ?? new RelayCommandEx<HtmlSchema>(item =>
                {
                    AppStudio.Services.NavigationServices.CurrentViewModel = this;
                    SelectedItem = item;
                    NavigationServices.NavigateToPage("", item);
                });
            }
        }

        protected override AppStudio.Data.IDataSource<HtmlSchema> CreateDataSource()
        {
            return new AppStudio.Data.InicioIDADataSource();
        }

        /// <summary>
        /// Always true for this section, unlike the other view models in this document, which do
        /// not override it.
        /// </summary>
        public override bool IsStaticData
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Only the getter is overridden, so any value assigned to ViewType does not change what is
        /// read back.
        /// </summary>
        public override ViewTypes ViewType
        {
            get
            {
                return AppStudio.ViewModels.ViewTypes.Detail;
            }
        }

        public override Visibility PinToStartVisibility
        {
            get
            {
                // ViewType is always Detail here, so this branch is always taken.
                if (ViewType == AppStudio.ViewModels.ViewTypes.Detail)
                {
                    return Windows.UI.Xaml.Visibility.Visible;
                }
                return Windows.UI.Xaml.Visibility.Collapsed;
            }
        }

        protected override void PinToStart()
        {
            // The tile opens MainPage with the literal title and the Content field as summary.
            PinToStart("MainPage", "Inicio I D A", "{Content}", "");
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
            // Speaks the Content field, the same field used as the tile summary.
            await SpeakText("Content");
        }
    }
}
