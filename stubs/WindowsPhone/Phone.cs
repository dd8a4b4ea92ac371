// Stand-in for the phone's page model: PhoneApplicationPage, PhoneApplicationFrame (navigation to a page's
// XAML by URI with its query, the back stack, the back key), the panorama, LongListSelector, the
// application bar, the system tray and the application service's state. Navigation is queued on the UI
// thread as on the phone; a newer request replaces one not yet started.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    public enum NavigationMode { New, Back, Forward, Refresh, Reset }

    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(object content, Uri uri, NavigationMode navigationMode)
        {
            Content = content; Uri = uri; NavigationMode = navigationMode;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
        public NavigationMode NavigationMode { get; private set; }
    }

    public class NavigationContext
    {
        internal NavigationContext(IDictionary<string, string> queryString) { QueryString = queryString; }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public class JournalEntry
    {
        internal Microsoft.Phone.Controls.PhoneApplicationPage Page;

        public Uri Source { get; internal set; }
    }

    public class NavigationService
    {
        private readonly Microsoft.Phone.Controls.PhoneApplicationFrame _frame;

        internal NavigationService(Microsoft.Phone.Controls.PhoneApplicationFrame frame) { _frame = frame; }

        public bool CanGoBack { get { return _frame.CanGoBack; } }

        public bool Navigate(Uri source) { return _frame.Navigate(source); }

        public void GoBack() { _frame.GoBack(); }

        public JournalEntry RemoveBackEntry() { return _frame.RemoveBackEntry(); }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public IApplicationBar ApplicationBar { get; set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }

        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        protected virtual void OnBackKeyPress(CancelEventArgs e) { }

        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }

        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }

        internal void BackKeyPress(CancelEventArgs e) { OnBackKeyPress(e); }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        private readonly List<JournalEntry> _backStack = new List<JournalEntry>();
        private readonly NavigationService _service;
        private Action _pending;
        private Uri _currentSource;

        public PhoneApplicationFrame() { _service = new NavigationService(this); }

        public bool CanGoBack { get { return _backStack.Count > 0; } }
        public Uri CurrentSource { get { return _currentSource; } }

        public bool Navigate(Uri source)
        {
            Request(() => Show(source));
            // Always true, even for a path with no XAML, which only throws later when the queued
            // Show runs; the phone's frame reports such a failure through its NavigationFailed
            // event instead.
            return true;
        }

        /// <summary>As on the phone, going back with nothing to go back to throws.</summary>
        public void GoBack()
        {
            if (!CanGoBack) throw new InvalidOperationException("Cannot go back when CanGoBack is false.");
            Request(() =>
            {
                if (_backStack.Count == 0) return;
                var entry = _backStack[_backStack.Count - 1];
                _backStack.RemoveAt(_backStack.Count - 1);
                Switch(entry.Page, entry.Source, NavigationMode.Back);
            });
        }

        public JournalEntry RemoveBackEntry()
        {
            if (_backStack.Count == 0) return null;
            var entry = _backStack[_backStack.Count - 1];
            _backStack.RemoveAt(_backStack.Count - 1);
            return entry;
        }

        /// <summary>The user presses the back key: the page may cancel; else the frame goes back, unless the
        /// page already started a navigation of its own; with nothing to go back to, the app closes.</summary>
        public void PressBack()
        {
            var page = Content as PhoneApplicationPage;
            var e = new CancelEventArgs();
            if (page != null) page.BackKeyPress(e);
            if (e.Cancel || _pending != null) return;
            // With an empty back stack this stub just returns, whereas the phone closes the app.
            if (CanGoBack) GoBack();
        }

        private void Request(Action navigation)
        {
            var queued = _pending != null;
            _pending = navigation;
            if (queued) return;
            Dispatcher.BeginInvoke(() =>
            {
                var run = _pending;
                _pending = null;
                run();
            });
        }

        private void Show(Uri source)
        {
            var text = source.OriginalString;
            var query = text.Contains("?") ? text.Substring(text.IndexOf('?') + 1) : "";
            var path = text.Split('?')[0].TrimStart('/');
            var assembly = Application.Current.GetType().Assembly;
            XElement root;
            using (var stream = assembly.GetManifestResourceStream(path))
            {
                if (stream == null) throw new InvalidOperationException("No XAML at " + source);
                root = XDocument.Load(stream).Root;
            }
            var type = assembly.GetType((string)root.Attribute(XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml")));
            var page = (PhoneApplicationPage)Activator.CreateInstance(type);
            var parameters = new Dictionary<string, string>();
            foreach (var pair in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                parameters[Uri.UnescapeDataString(parts[0])] = parts.Length > 1 ? Uri.UnescapeDataString(parts[1].Replace('+', ' ')) : "";
            }
            page.NavigationContext = new NavigationContext(parameters);
            var old = Content as PhoneApplicationPage;
            if (old != null) _backStack.Add(new JournalEntry { Page = old, Source = _currentSource });
            Switch(page, source, NavigationMode.New);
        }

        private void Switch(PhoneApplicationPage page, Uri source, NavigationMode mode)
        {
            var old = Content as PhoneApplicationPage;
            if (old != null) old.NavigatedFrom(new NavigationEventArgs(page, source, mode));
            page.NavigationService = _service;
            Control.ClearFocus();
            Content = page;
            _currentSource = source;
            page.NavigatedTo(new NavigationEventArgs(page, source, mode));
            page.RaiseLoaded();
        }
    }

    public class Panorama : ItemsControl
    {
        private int _selectedIndex;

        public event SelectionChangedEventHandler SelectionChanged;

        public object DefaultItem
        {
            get { return Items[_selectedIndex]; }
            set { _selectedIndex = Items.IndexOf(value); }
        }

        public object SelectedItem { get { return Items[_selectedIndex]; } }

        /// <summary>The item shown; setting it is the user's swipe.</summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                _selectedIndex = value;
                if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }
    }

    public class PanoramaItem : ContentControl
    {
        private object _header;

        public object Header
        {
            get { return _header; }
            set { _header = value; Adopt(value); }
        }

        public override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return new[] { _header }.OfType<FrameworkElement>().Concat(base.LogicalChildren); }
        }
    }

    public enum LongListSelectorItemKind { Item, GroupHeader, GroupFooter, ListHeader, ListFooter }

    public class ItemRealizationEventArgs : EventArgs
    {
        internal ItemRealizationEventArgs(ContentPresenter container, LongListSelectorItemKind kind)
        {
            Container = container; ItemKind = kind;
        }

        public ContentPresenter Container { get; private set; }
        public LongListSelectorItemKind ItemKind { get; private set; }
    }

    public class LongListSelector : Control
    {
        private object _selectedItem;

        public IList ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        public event SelectionChangedEventHandler SelectionChanged;
        public event EventHandler<ItemRealizationEventArgs> ItemRealized;

        /// <summary>The selected item; setting it is the user's tap on an item.</summary>
        public object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                if (SelectionChanged != null) SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        /// <summary>The item scrolled to, the last the list realized.</summary>
        public object ScrolledTo { get; private set; }

        /// <summary>Scrolls the item into view: it is realized in a container whose Content is the item.</summary>
        public void ScrollTo(object item)
        {
            // Only the target item gets a container, one per call, and no ItemTemplate is applied
            // to it; the phone's list realizes a templated container for each item that scrolls
            // into view.
            ScrolledTo = item;
            if (ItemRealized != null)
            {
                ItemRealized(this, new ItemRealizationEventArgs(new ContentPresenter { Content = item }, LongListSelectorItemKind.Item));
            }
        }
    }

    public class ToggleSwitch : ContentControl
    {
        private bool? _isChecked = false;

        public event EventHandler<RoutedEventArgs> Checked;
        public event EventHandler<RoutedEventArgs> Unchecked;
        public event EventHandler<RoutedEventArgs> Click;

        public bool? IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (_isChecked == value) return;
                _isChecked = value;
                // A null value raises Unchecked in this stub, while the toolkit's ToggleSwitch
                // raises its Indeterminate event for null.
                var changed = value == true ? Checked : Unchecked;
                if (changed != null) changed(this, new RoutedEventArgs());
            }
        }

        /// <summary>The user taps the switch: it turns over, then Click is raised.</summary>
        public void RaiseClick()
        {
            IsChecked = IsChecked != true;
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public class ContextMenu : ItemsControl { }

    public class MenuItem : ContentControl
    {
        /// <summary>
        /// Nothing in this stub raises Click, whereas the toolkit's MenuItem raises it when the
        /// item is tapped.
        /// </summary>
        public event RoutedEventHandler Click;
    }
}

namespace Microsoft.Phone.Shell
{
    public enum ApplicationBarMode { Default, Minimized }

    public interface IApplicationBar
    {
        ApplicationBarMode Mode { get; set; }
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
        double Opacity { get; set; }
        IList Buttons { get; }
        IList MenuItems { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public ApplicationBar()
        {
            Buttons = new ArrayList();
            MenuItems = new ArrayList();
            IsVisible = true;
            Opacity = 1;
        }

        public ApplicationBarMode Mode { get; set; }
        public bool IsVisible { get; set; }
        /// <summary>
        /// Left false by the constructor in this stub, while the phone's ApplicationBar starts with
        /// IsMenuEnabled true.
        /// </summary>
        public bool IsMenuEnabled { get; set; }
        public double Opacity { get; set; }
        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
    }

    public class ApplicationBarMenuItem
    {
        public ApplicationBarMenuItem() { IsEnabled = true; }

        public string Text { get; set; }
        public bool IsEnabled { get; set; }

        public event EventHandler Click;

        /// <summary>The user taps it.</summary>
        public void RaiseClick()
        {
            // IsEnabled is not checked, so a disabled item still raises Click; on the phone a
            // disabled button or menu item cannot be tapped.
            if (Click != null) Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
        public Uri IconUri { get; set; }
    }

    public class ProgressIndicator
    {
        public bool IsVisible { get; set; }
    }

    public static class SystemTray
    {
        public static ProgressIndicator ProgressIndicator { get; set; }
    }

    public class PhoneApplicationService
    {
        private static readonly PhoneApplicationService _current = new PhoneApplicationService();

        public static PhoneApplicationService Current { get { return _current; } }

        public IDictionary<string, object> State { get; } = new Dictionary<string, object>();
    }
}
