using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using AppStudio.Data;
using AppStudio.Services;

namespace AppStudio
{
    /// <summary>
    /// Screen model of a section: how it is shown, its progress bar and which actions it offers.
    /// </summary>
    public abstract class ViewModelBase : BindableBase
    {
        private ViewTypes _viewType;
        private Visibility _progressBarVisibility = Visibility.Collapsed;

        public ViewTypes ViewType
        {
            get { return _viewType; }
            set { SetProperty(ref _viewType, value); }
        }

        public Visibility ProgressBarVisibility
        {
            get { return _progressBarVisibility; }
            set { SetProperty(ref _progressBarVisibility, value); }
        }

        public virtual bool IsAppBarVisible
        {
            get { return true; }
        }

        public virtual bool IsGoToSourceVisible
        {
            get { return false; }
        }

        public virtual bool IsRefreshVisible
        {
            get { return false; }
        }

        public abstract Task LoadItems(bool isNetworkAvailable);

        public abstract Task LoadMore(bool isNetworkAvailable);

        public abstract void LoadItem(string id);

        public abstract Task RefreshItems();

        public async void Refresh()
        {
            await RefreshItems();
        }

        /// <summary>
        /// The actions a section offers; one without the action does nothing.
        /// </summary>
        public virtual void PinToStart() { }

        public virtual void GoToSource() { }

        public virtual void ShareItem() { }

        public virtual void SpeakText() { }

        /// <summary>
        /// Shows the picture at the address on its own page.
        /// </summary>
        public void ImageTap(string url)
        {
            NavigationServices.NavigateToPage("ImageViewer", "url=" + System.Net.HttpUtility.UrlEncode(url));
        }
    }

    /// <summary>
    /// Screen model of a section of items: the cached items first, then fresh ones from its data source,
    /// which are cached under CacheKey.
    /// </summary>
    public abstract class ViewModelBase<T> : ViewModelBase
        where T : BindableSchemaBase
    {
        private T _navigationItem = default(T);
        private T _selectedItem = default(T);
        private ObservableCollection<T> _items;
        private IDataSource<T> _dataSource;
        private bool _isLoadedFromDataSource;

        public ObservableCollection<T> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        /// <summary>
        /// Setting an item selects it and opens it; the field goes back to default, so the same item can
        /// be opened again.
        /// </summary>
        public T NavigationItem
        {
            get { return _navigationItem; }
            set
            {
                if (Equals(_navigationItem, value)) return;
                SetProperty(ref _navigationItem, value);
                if (_navigationItem != null)
                {
                    SelectedItem = _navigationItem;
                    NavigationServices.CurrentViewModel = this;
                    NavigateToSelectedItem();
                    SetProperty(ref _navigationItem, default(T), "NavigationItem");
                }
            }
        }

        public T SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value); }
        }

        public IDataSource<T> DataSource
        {
            get { return _dataSource ?? (_dataSource = CreateDataSource()); }
        }

        protected abstract IDataSource<T> CreateDataSource();

        protected abstract string CacheKey { get; }

        public override async Task LoadItems(bool isNetworkAvailable)
        {
            ProgressBarVisibility = Visibility.Visible;
            if (Items == null)
            {
                var cached = AppCache.GetItems<T>(CacheKey);
                if (cached != null)
                {
                    Items = new ObservableCollection<T>(cached);
                }
            }
            if (!_isLoadedFromDataSource && isNetworkAvailable)
            {
                SetFreshItems(await DataSource.LoadData());
            }
            ProgressBarVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Loads the next items from the network in place of the current ones.
        /// </summary>
        public override async Task LoadMore(bool isNetworkAvailable)
        {
            ProgressBarVisibility = Visibility.Visible;
            if (isNetworkAvailable)
            {
                var items = await DataSource.LoadData();
                if (items != null)
                {
                    Items = new ObservableCollection<T>(items);
                }
            }
            ProgressBarVisibility = Visibility.Collapsed;
        }

        public override void LoadItem(string id)
        {
            SelectedItem = AppCache.GetItem<T>(id);
        }

        /// <summary>
        /// The items cached under the key, or none.
        /// </summary>
        public void LoadOneItems(string key)
        {
            Items = new ObservableCollection<T>(AppCache.GetItems<T>(key) ?? new T[0]);
        }

        public override async Task RefreshItems()
        {
            ProgressBarVisibility = Visibility.Visible;
            SetFreshItems(await DataSource.Refresh());
            ProgressBarVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Shows items from the data source and caches them; null (a failed load) keeps what is shown.
        /// </summary>
        private void SetFreshItems(System.Collections.Generic.IEnumerable<T> items)
        {
            if (items == null) return;
            _isLoadedFromDataSource = true;
            Items = new ObservableCollection<T>(items);
            if (!string.IsNullOrEmpty(CacheKey))
            {
                AppCache.AddItems(CacheKey, Items);
            }
        }

        protected void PinToStart(string path, string titleToShare, string messageToShare, string imageToShare)
        {
            var currentItem = GetCurrentItem();
            if (currentItem != null)
            {
                TileServices.PinTostart(path, new TileServices.TileInfo
                {
                    Id = currentItem.Id,
                    Title = GetBindingValue(titleToShare).Truncate(128),
                    BackTitle = GetBindingValue(titleToShare).Truncate(128),
                    BackContent = GetBindingValue(messageToShare).Truncate(128),
                    BackgroundImagePath = GetBindingValue(imageToShare),
                    BackBackgroundImagePath = GetBindingValue(imageToShare),
                    Count = 0
                }, SelectedItem);
            }
        }

        protected void GoToSource(string linkProperty)
        {
            var linkToOpen = GetBindingValue(linkProperty);
            if (GetCurrentItem() != null && Uri.IsWellFormedUriString(linkToOpen, UriKind.Absolute))
            {
                NavigationServices.NavigateTo(new Uri(linkToOpen, UriKind.Absolute));
            }
        }

        public void ShareItem(string titleToShare, string messageToShare, string linkToShare, string imageToShare)
        {
            if (GetCurrentItem() != null)
            {
                new ShareServices().Share(GetBindingValue(titleToShare), GetBindingValue(messageToShare), GetBindingValue(linkToShare), GetBindingValue(imageToShare));
            }
        }

        /// <summary>
        /// "{Field}" reads that field of the current item; any other text is taken as it is.
        /// </summary>
        private string GetBindingValue(string binding)
        {
            binding = binding ?? String.Empty;
            var currentItem = GetCurrentItem();
            if (binding.StartsWith("{") && binding.EndsWith("}") && currentItem != null)
            {
                return currentItem.GetValue(binding.Substring(1, binding.Length - 2));
            }
            return binding;
        }

        /// <summary>
        /// The selected item, else the first, else null.
        /// </summary>
        protected T GetCurrentItem()
        {
            return SelectedItem != null ? SelectedItem : (Items != null && Items.Count > 0 ? Items[0] : null);
        }

        protected virtual void NavigateToSelectedItem() { }
    }
}
