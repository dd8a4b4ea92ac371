/*
 * Groups the app's section view models for the main page. Both section models are created lazily
 * on first access, and the news model starts out selected. The visibility flags for the app bar,
 * lock-screen and about actions follow the current selection, and changing SelectedItem raises
 * change notifications for all three flags and for the selection itself.
 */
namespace AppStudio
{
    public class MainViewModels : AppStudio.Data.BindableBase
    {

		//Models
        private AppStudio.Data.Section1ViewModel _section1Model;
        private AppStudio.Data.SectionMoreContent _sectionMoreContent;

        /// <summary>
        /// Set to the news model by the constructor; every visibility flag below treats null the
        /// same as the news model.
        /// </summary>
        private ViewModelBase _selectedItem;

        public MainViewModels()
        {
			// Reading Section1Model here forces its lazy creation, so the news model exists as
			// soon as this object does.
			_selectedItem = Section1Model;
        }

        public AppStudio.Data.SectionMoreContent SectionMoreModel
        {
		    get { return _sectionMoreContent ?? (_sectionMoreContent = new AppStudio.Data.SectionMoreContent()); } 
        }
        public AppStudio.Data.Section1ViewModel Section1Model
        {
		    get { return _section1Model ?? (_section1Model = new AppStudio.Data.Section1ViewModel()); } 
        }


        public void SetViewType(ViewTypes viewType)
        {
            // Only the news model receives the view type; SectionMoreModel is left as it was.
            Section1Model.ViewType = viewType;
        }

        public ViewModelBase SelectedItem
        {
            get 
            { 
                return _selectedItem;
            }
            set 
            {
                // Reference comparison: assigning the model that is already selected returns
                // before any notification is raised.
                if (_selectedItem == value)
                {
                    return;
                }

                SetProperty(ref _selectedItem, value);

                // UpdateAppBar raises the same three flag notifications as the lines below it.
                UpdateAppBar();
                OnPropertyChanged("IsAppBarVisible");
                OnPropertyChanged("IsLockScreenVisible");
OnPropertyChanged("IsAboutVisible");
                OnPropertyChanged("SelectedItem");

            }
        }

        public bool IsAppBarVisible
        {
            get
            {
                // Null or the news model always shows the app bar; any other selection defers to
                // that model's own IsAppBarVisible.
                if (SelectedItem == null || SelectedItem == Section1Model)                 
                {
                    return true;
                }
                
                return SelectedItem == null ? false : SelectedItem.IsAppBarVisible;
            }
        }
        public bool IsLockScreenVisible
        {
            get
            {
                // Lock screen and about actions show only with no selection or the news section,
                // so selecting SectionMoreModel hides both.
                return SelectedItem == null || SelectedItem == Section1Model; 
            }
        }

        public bool IsAboutVisible
        {
            get
            {
                return SelectedItem == null || SelectedItem == Section1Model; 
            }
        }

        public void UpdateAppBar()
        {
            OnPropertyChanged("IsAppBarVisible");
            OnPropertyChanged("IsLockScreenVisible");
OnPropertyChanged("IsAboutVisible");
        }

        //Initialization

        public async System.Threading.Tasks.Task LoadData(bool isNetworkAvailable)
        {
            // The news section is the one section that loads; the menu beside it is built in the page.
            await System.Threading.Tasks.Task.WhenAll(
                Section1Model.LoadItems(isNetworkAvailable));
        }

        /// <summary>
        /// Loads further content through SectionMoreModel only; WhenAll wraps a single task, so
        /// this completes when that one load completes.
        /// </summary>
        public async System.Threading.Tasks.Task LoadMore(bool isNetworkAvailable)
        {
            await System.Threading.Tasks.Task.WhenAll(
                SectionMoreModel.LoadMore(isNetworkAvailable));
        }

public System.Windows.Input.ICommand AboutCommand
{
// Each get builds a new command; invoking it opens the about page through settings-page navigation
// with an empty parameter.
get { return new DelegateCommand(() => { AppStudio.Services.NavigationServices.NavigateToSettingsPage("AboutPage", ""); }); }
}


        public System.Windows.Input.ICommand LockScreenCommand
        {
            // Sets the lock screen to a fixed image path in the app's assets.
            get { return new DelegateCommand(() => { AppStudio.Services.LockScreenServices.SetLockScreen("/Assets/LockScreenImage.png"); }); }
        }
    }
}
