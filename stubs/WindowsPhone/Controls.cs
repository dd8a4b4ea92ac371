// Stand-in for the Silverlight controls the app's pages and code use: plain holders of their values and
// children. The host does what the user does through them: RaiseClick on a button, Focus on a text box,
// SelectedItem on a list, Realize on a list's item to build its template.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;

namespace System.Windows.Controls
{
    /// <summary>Children or items of an element: what is added gets the element as its parent.</summary>
    public class ChildCollection<T> : Collection<T>
    {
        private readonly FrameworkElement _owner;

        internal ChildCollection(FrameworkElement owner) { _owner = owner; }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            _owner.Adopt(item);
        }
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Control : FrameworkElement
    {
        private static Control _focused;

        public Control() { IsEnabled = true; }

        public Brush Background { get; set; }
        public bool IsEnabled { get; set; }

        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;

        /// <summary>The page is left: nothing on it keeps the focus.</summary>
        internal static void ClearFocus() { _focused = null; }

        /// <summary>Moves the focus here: the focused control loses it, this one gets it.</summary>
        public bool Focus()
        {
            if (_focused == this) return true;
            var old = _focused;
            _focused = this;
            if (old != null && old.LostFocus != null) old.LostFocus(old, new RoutedEventArgs());
            if (GotFocus != null) GotFocus(this, new RoutedEventArgs());
            return true;
        }
    }

    public class ContentControl : Control
    {
        private object _content;

        public object Content
        {
            get { return _content; }
            set { _content = value; Adopt(value); }
        }

        public override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return new[] { _content }.OfType<FrameworkElement>(); }
        }
    }

    public class UserControl : ContentControl { }

    public class Page : UserControl { }

    public class ContentPresenter : ContentControl { }

    public class ScrollViewer : ContentControl
    {
        public double ScrollableHeight { get; set; }

        /// <summary>Nothing is laid out, so there is nothing to scroll.</summary>
        public void ScrollToVerticalOffset(double offset) { }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        /// <summary>The user taps the button.</summary>
        public void RaiseClick()
        {
            if (Click != null) Click(this, new RoutedEventArgs());
        }
    }

    public class TextBlock : FrameworkElement
    {
        public TextBlock() { Inlines = new List<Documents.Inline>(); }

        public string Text { get; set; }
        public List<Documents.Inline> Inlines { get; private set; }
    }

    public class TextBox : Control
    {
        public string Text { get; set; }
    }

    public class PasswordBox : Control
    {
        public string Password { get; set; }
    }

    public class ProgressBar : Control { }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new ChildCollection<UIElement>(this); }

        public ChildCollection<UIElement> Children { get; private set; }

        public override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Children.OfType<FrameworkElement>(); }
        }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel { }

    /// <summary>A piece of XAML kept unbuilt until an item is shown with it.</summary>
    public class DataTemplate
    {
        internal Func<FrameworkElement> Build;

        public DependencyObject LoadContent() { return Build(); }
    }

    public class ItemsControl : Control
    {
        public ItemsControl() { Items = new ChildCollection<object>(this); }

        public ChildCollection<object> Items { get; private set; }
        public IEnumerable ItemsSource { get; set; }
        public DataTemplate ItemTemplate { get; set; }

        public override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Items.OfType<FrameworkElement>(); }
        }

        /// <summary>Shows an item as the list would: its template's content under the list, bound to the item.</summary>
        public FrameworkElement Realize(object item)
        {
            var content = ItemTemplate == null ? new ContentPresenter { Content = item } : (FrameworkElement)ItemTemplate.LoadContent();
            content.Parent = this;
            content.DataContext = item;
            return content;
        }
    }

    public class ListBox : ItemsControl { }
}

namespace System.Windows.Controls.Primitives
{
    public class Popup : FrameworkElement
    {
        private UIElement _child;

        public bool IsOpen { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }

        public UIElement Child
        {
            get { return _child; }
            set { _child = value; Adopt(value); }
        }

        public override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return new[] { _child }.OfType<FrameworkElement>(); }
        }
    }
}

namespace System.Windows.Documents
{
    public class Inline : DependencyObject { }

    public class Run : Inline
    {
        public string Text { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Path : FrameworkElement { }
}
