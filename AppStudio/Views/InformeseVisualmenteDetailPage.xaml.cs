/*
 * Code-behind for the detail page of the InformeseVisualmente section. On arrival it subscribes to
 * share requests, forwards the event to the NavigationHelper, and picks up the view model that
 * ItemClickCommand left in NavigationServices.CurrentViewModel, switching it to the detail view
 * type. The page itself becomes the DataContext, so bindings reach the view model through
 * InformeseVisualmenteModel.
 */
using AppStudio.ViewModels;
using Windows.ApplicationModel.DataTransfer;
using Windows.Storage.Streams;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace AppStudio.Views
{
    public sealed partial class InformeseVisualmenteDetail : Page
    {
        public InformeseVisualmenteViewModel InformeseVisualmenteModel { get; private set; }
        private NavigationHelper _navigationHelper;
        public NavigationHelper NavigationHelper { get { return _navigationHelper; } }
        private DataTransferManager _dataTransferManager;

        private void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Widths below 500 use SnappedView: 499 gives snapped, 500 gives full screen.
            if (e.NewSize.Width < 500)
            {
                VisualStateManager.GoToState(this, "SnappedView", true);
            }
            else
            {
                VisualStateManager.GoToState(this, "FullscreenView", true);
            }
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            _dataTransferManager = DataTransferManager.GetForCurrentView();
            _dataTransferManager.DataRequested += OnDataRequested;
            _navigationHelper.OnNavigatedTo(e);
            // The as cast yields null when the shared view model is of another type; both this
            // method and OnDataRequested check for null before use.
            InformeseVisualmenteModel = AppStudio.Services.NavigationServices.CurrentViewModel as InformeseVisualmenteViewModel;
            if (InformeseVisualmenteModel != null)
            {
                InformeseVisualmenteModel.ViewType = AppStudio.ViewModels.ViewTypes.Detail;
            }
            // Binding to the page rather than the model lets XAML reach both
            // InformeseVisualmenteModel and NavigationHelper.
            this.DataContext = this;
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            _navigationHelper.OnNavigatedFrom(e);
            // Removing the handler on leave pairs with the subscription in OnNavigatedTo, so
            // repeat visits do not stack handlers and a page no longer shown stops answering share
            // requests.
            _dataTransferManager.DataRequested -= OnDataRequested;
        }
        private void OnDataRequested(DataTransferManager sender,
                                     DataRequestedEventArgs args)
        {
            if (InformeseVisualmenteModel != null)
            {
                // The view model fills the share request; with no model the request is left empty.
                InformeseVisualmenteModel.GetShareContent(args.Request);
            }
        }
    }
}
