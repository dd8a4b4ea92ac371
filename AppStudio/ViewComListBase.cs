/*
 * Abstract view-model base for pages that list items of type T, loaded from an IDataSource<T> that
 * subclasses create, with selection state and share, pin, speak and open-link commands. Each load
 * shows the progress bar, fetches from the data source, and on a non-null result replaces Comments
 * with a new collection. A private state value records whether data has already come from the data
 * source, so LoadItems fetches only once while LoadMore and RefreshItems fetch every time.
 * Commands act on the current item, which is the selected item or else the first comment, and
 * resolve "{Property}" arguments against it.
 */
using System.Threading.Tasks;
using AppStudio.Data;
using System.Windows;
using System.Collections.ObjectModel;
using AppStudio.Services;
using System;
using AppStudio;
using System.Windows.Input;
namespace AppStudio
{
    public abstract class ViewComListBase<T> : ViewModelBase
        where T : BindableSchemaBase
    {
        /// <summary>
        /// Holds a value only for a moment: the NavigationItem setter copies it to SelectedItem and
        /// then resets it.
        /// </summary>
        protected T _navigationItem = default(T);
        protected T _selectedItem = default(T);
        /// <summary>
        /// Supported kind of data Loaded.
        /// </summary>
        private enum KindOfDataLoaded { Empty, FromCache, FromDataSource };
        /// <summary>
        /// Starts Empty; a successful data-source load sets FromDataSource, after which LoadItems
        /// no longer fetches.
        /// </summary>
        private KindOfDataLoaded _kindOfDataLoaded = KindOfDataLoaded.Empty;

        /// <summary>
        /// Observable Collection containing all the items.
        /// </summary>
        protected ObservableCollection<T> _comments;
		
        /// <summary>
        /// Every load assigns a new collection, so the reference check only skips reassigning the
        /// same instance.
        /// </summary>
        public ObservableCollection<T> Comments
        {
            get
            { return _comments; }
            set
            {
                if (ReferenceEquals(_comments, value))
                    return;
                SetProperty(ref _comments,value);
                OnPropertyChanged("Comments");
            }
        }

        /// <summary>
        /// Acts as a one-shot trigger: a non-null value is copied to SelectedItem and the field is
        /// reset to default, so assigning the same item again still runs this logic.
        /// </summary>
        public T NavigationItem
        {
            get { return _navigationItem; }
            set
            {
                if (Equals(_navigationItem, value)) return;
                _navigationItem = value;
                OnPropertyChanged("NavigationItem");
                if (_navigationItem != null)
                {
                    SelectedItem = _navigationItem;
                    SetProperty(ref _navigationItem, default(T), "NavigationItem");
                }
            }
        }

        /// <summary>
        /// IsItemSelected is derived from SelectedItem, so its change is raised here too.
        /// </summary>
        public T SelectedItem
        {
            get { return _selectedItem; }
            set {
                if (Equals(_selectedItem, value)) return;
                SetProperty(ref _selectedItem, value);
                OnPropertyChanged("IsItemSelected");
                OnPropertyChanged("SelectedItem");
            }
        }

        /// <summary>
        /// False until a selection is made; GetCurrentItem can still find an item when this is
        /// false.
        /// </summary>
        public bool IsItemSelected
        {
            get { return (SelectedItem != null); }
        }

        /// <summary>
        /// Protected field for DataSource's exposed property.
        /// </summary>
        protected IDataSource<T> _dataSource;
        
        /// <summary>
        /// DataSource exposed for the main datasource
        /// </summary>
        public IDataSource<T> DataSource
        {
            // Created lazily on first read and then reused; CreateDataSource runs again only if it
            // returned null.
            get { return _dataSource ?? (_dataSource = CreateDataSource()); }
        }

        protected abstract IDataSource<T> CreateDataSource();

        /// <summary>
        /// Flag to indicate that this viewmodel should ignore Cache and network data.
        /// </summary>
        public virtual bool IsStaticData { get { return false; } }

        /// <summary>
        /// Override with the appropriate cache key
        /// </summary>
        protected abstract string CacheKey { get; }

        /// <summary>
        /// Fetches every time the network is available, without checking the load state; offline it
        /// only toggles the progress bar, and a null result leaves Comments unchanged.
        /// </summary>
        public override async Task LoadMore(bool isNetworkAvailable)
        {
            ProgressBarVisibility = Visibility.Visible;

            //Using network
            if (isNetworkAvailable)
            {
                var items = await DataSource.LoadData();
                if (items != null)
                {
                    _kindOfDataLoaded = KindOfDataLoaded.FromDataSource;

                    Comments = new ObservableCollection<T>(items);
                }
            }
            ProgressBarVisibility = Visibility.Collapsed;
        }

        public override async Task LoadItems(bool isNetworkAvailable)
        {
            ProgressBarVisibility = Visibility.Visible;
            // Static data is loaded once, while the state is still Empty, whatever the network
            // flag says.
            if (IsStaticData)
            {
                //Get Static content
                if (_kindOfDataLoaded == KindOfDataLoaded.Empty)
                {
                    var items = await DataSource.LoadData();
                    if (items != null)
                    {
                        _kindOfDataLoaded = KindOfDataLoaded.FromDataSource;
                        Comments = new ObservableCollection<T>(items);
                    }
                }
            }
            else
            {
                if (_kindOfDataLoaded == KindOfDataLoaded.Empty)
                {
                    var items = AppCache.GetItems<T>(CacheKey);
                    items = null; // The cache is bypassed so that items always come from the data source
                    if (items != null)
                    {
                        _kindOfDataLoaded = KindOfDataLoaded.FromCache;
                        Comments = new ObservableCollection<T>(items);
                    }
                }

                //Load "fresh" data if it is needed
                if (_kindOfDataLoaded != KindOfDataLoaded.FromDataSource && isNetworkAvailable)
                {
                    // Fetches only when data has not yet come from the source and the network is
                    // up: an offline first call leaves the state Empty, so a later online call
                    // fetches.
                    var items = await DataSource.LoadData();
                    if (items != null)
                    {
                        _kindOfDataLoaded = KindOfDataLoaded.FromDataSource;

                        Comments = new ObservableCollection<T>(items);
                    }
                }
            }
            ProgressBarVisibility = Visibility.Collapsed;
        }

        public override void LoadItem(string id)
        {
            var item = AppCache.GetItem<T>(id);

            item = null; // The cache is bypassed

			// When an item is present, Comments ends up holding only that item, reusing the
			// existing collection so bound views keep their reference.
			if (item != null)
            {
                if (Comments == null)
                {
                    Comments = new ObservableCollection<T>(new[] { item });
                    SelectedItem = item;
                }
                else
                {
                    Comments.Clear();
                    Comments.Add(item);
                    SelectedItem = item;
                }
            }
        }

        /// <summary>
        /// Calls DataSource.Refresh without checking the network flag; a null result keeps the
        /// current list.
        /// </summary>
        public override async Task RefreshItems()
        {
            //Using network
            ProgressBarVisibility = Visibility.Visible;
            var items = await DataSource.Refresh();
            if (items != null)
            {
                _kindOfDataLoaded = KindOfDataLoaded.FromDataSource;
                Comments = new ObservableCollection<T>(items);
            }
            ProgressBarVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Each read of these command properties builds a new command instance.
        /// </summary>
        public ICommand ImageSelectedCommand
        {
            get
            {
                return new RelayCommand<string>(ImageTap);
            }
        }

        public ICommand SpeakTextCommand
        {
            get
            {
                // Uses the base class SpeakText, not the params overload declared below.
                return new DelegateCommand(base.SpeakText);
                
            }
        }

        public ICommand PinToStartCommand
        {
            get
            {
                return new DelegateCommand(PinToStart);

            }
        }

        public ICommand GoToSourceCommand
        {
            get
            {
                return new DelegateCommand(GoToSource);
            }
        }

        public ICommand ShareItemCommand
        {
            get
            {
                return new DelegateCommand(ShareItem);
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new DelegateCommand(Refresh);
            }
        }

        /// <summary>
        /// Reads the named properties from the current item and speaks them; with no current item
        /// nothing happens.
        /// </summary>
        protected void SpeakText(params string[] propertyNames)
        {
            var currentItem = GetCurrentItem();
            if (currentItem != null)
            {
                SpeechServices.SpeakText(currentItem.GetValues(propertyNames));
            }
        }

        /// <summary>
        /// An empty path falls back to "MainPage". Title, back title and back content are truncated
        /// to 128 characters, and each argument may be a "{Property}" binding resolved against the
        /// current item.
        /// </summary>
        protected void PinToStart(String path, String titleToShare, String messageToShare, String imageToShare)
        {
            var currentItem = GetCurrentItem();
            if (currentItem != null)
            {
                if (string.IsNullOrEmpty(path))
                {
                    path = "MainPage";
                }
                var tileToPin = new TileServices.TileInfo
                                    {
                                        Id = currentItem.Id,
                                        Title = GetBindingValue(titleToShare).Truncate(128),
                                        BackTitle = GetBindingValue(titleToShare).Truncate(128),
                                        BackContent = GetBindingValue(messageToShare).Truncate(128),
                                        BackgroundImagePath = GetBindingValue(imageToShare),
                                        BackBackgroundImagePath = GetBindingValue(imageToShare),
                                        Count = 0
                                    };

                TileServices.PinTostart(path, tileToPin, SelectedItem);
            }
        }

        /// <summary>
        /// Opens the link only when the resolved value is a well-formed absolute URI; anything else
        /// is ignored.
        /// </summary>
        protected void GoToSource(string linkProperty)
        {
            var currentItem = GetCurrentItem();
            if (currentItem != null)
            {
                var linkToOpen = GetBindingValue(linkProperty);
                if (!string.IsNullOrEmpty(linkToOpen) && Uri.IsWellFormedUriString(linkToOpen, UriKind.Absolute))
                {
                    NavigationServices.NavigateTo(new Uri(linkToOpen,UriKind.Absolute));
                }
            }
        }
        
        /// <summary>
        /// All four arguments go through GetBindingValue, so literal text and "{Property}" bindings
        /// can be mixed.
        /// </summary>
        public void ShareItem(string titleToShare, string messageToShare, string linkToShare, String imageToShare)
        {
            var currentItem = GetCurrentItem();
            if (currentItem != null)
            {
                var shareService = new ShareServices();
                
				shareService.Share(
                    GetBindingValue(titleToShare),
                    GetBindingValue(messageToShare),
                    GetBindingValue(linkToShare),
                    GetBindingValue(imageToShare)
                );
            }
        }
        
        #region Helpers

        /// <summary>
        /// Null becomes an empty string. "{Title}" returns the current item's Title value, while
        /// plain text, or a braced value when there is no current item, comes back unchanged.
        /// </summary>
        private string GetBindingValue(string binding)
        {
            //@AUTOGENERATION_USING_CONVENTIONS: this method checks if the text we'll share contains something like {prop} and 
            // in that case we try to get the value from the current item.
            binding = binding ?? String.Empty;
            if (binding.StartsWith("{") && binding.EndsWith("}"))
            {
                var currentItem = GetCurrentItem();
                if (currentItem != null)
                {
                    var prop = binding.Substring(1, binding.Length - 2);
                    return currentItem.GetValue(prop);
                }
            }
            return binding;
        }

        /// <summary>
        /// Prefers SelectedItem, then the first comment, and returns null when the list is null or
        /// empty.
        /// </summary>
        protected T GetCurrentItem()
        {
            return SelectedItem != null ? SelectedItem : (Comments != null && Comments.Count > 0 ? Comments[0] : null);
        }

        /// <summary>
        /// Empty hook that subclasses may override.
        /// </summary>
        protected virtual void NavigateToSelectedItem() { }
        #endregion
    }
}
