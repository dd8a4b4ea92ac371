// Stand-in for Silverlight's element base classes on the phone: dependency properties, UIElement and
// FrameworkElement (name, tag, data context inherited down the tree, bindings, Loaded, FindName in the
// XAML's name scope) and the event argument types. Nothing is laid out or drawn.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            PropertyChangedCallback = propertyChangedCallback;
        }

        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyProperty
    {
        private DependencyProperty() { }

        public string Name { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            // Only the name and metadata are kept, and propertyType and ownerType are ignored, so
            // SetValue stores a value of any type, whereas Silverlight checks a set value against
            // the registered property type.
            return new DependencyProperty { Name = name, Metadata = typeMetadata ?? new PropertyMetadata(null) };
        }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The arguments carry only the new value in this stub, while Silverlight's
        /// DependencyPropertyChangedEventArgs also give OldValue and Property.
        /// </summary>
        internal DependencyPropertyChangedEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; private set; }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> _values = new Dictionary<DependencyProperty, object>();

        /// <summary>Raised after a dependency property took a new value (two-way bindings listen).</summary>
        internal event Action<DependencyProperty> ValueChanged;

        public Dispatcher Dispatcher { get { return Deployment.Current.Dispatcher; } }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return _values.TryGetValue(dp, out value) ? value : dp.Metadata.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            var old = GetValue(dp);
            if (Equals(old, value)) return;
            _values[dp] = value;
            if (dp.Metadata.PropertyChangedCallback != null)
            {
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(value));
            }
            if (ValueChanged != null) ValueChanged(dp);
        }
    }

    public struct Size
    {
        public Size(double width, double height) : this() { Width = width; Height = height; }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) : this() { X = x; Y = y; Width = width; Height = height; }

        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public SizeChangedEventArgs(Size newSize) { NewSize = newSize; }

        public Size NewSize { get; private set; }
    }

    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public event EventHandler<Input.GestureEventArgs> Tap;

        /// <summary>The user taps the element.</summary>
        public void RaiseTap()
        {
            if (Tap != null) Tap(this, new Input.GestureEventArgs());
        }

        /// <summary>
        /// Empty in this stub, so nothing is measured; in Silverlight, Measure computes the
        /// element's DesiredSize. Arrange below likewise places nothing.
        /// </summary>
        public void Measure(Size availableSize) { }

        public void Arrange(Rect finalRect) { }
    }

    public class FrameworkElement : UIElement
    {
        private object _dataContext;
        private bool _hasDataContext;
        internal readonly List<Data.Binding> Bindings = new List<Data.Binding>();
        /// <summary>The x:Name scope of the XAML this element is the root of.</summary>
        internal Dictionary<string, object> NameScope;

        public FrameworkElement()
        {
            Width = double.NaN;
            Height = double.NaN;
        }

        public string Name { get; set; }
        public object Tag { get; set; }
        public Thickness Margin { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public DependencyObject Parent { get; internal set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public event RoutedEventHandler Loaded;
        /// <summary>
        /// Nothing in this stub raises SizeChanged, since no layout runs; Silverlight raises it
        /// when the element's rendered size changes.
        /// </summary>
        public event SizeChangedEventHandler SizeChanged;

        /// <summary>The local data context, else the parent's.</summary>
        public object DataContext
        {
            get
            {
                if (_hasDataContext) return _dataContext;
                var parent = Parent as FrameworkElement;
                return parent == null ? null : parent.DataContext;
            }
            set
            {
                _dataContext = value;
                _hasDataContext = true;
                OnDataContextChanged();
            }
        }

        internal void OnDataContextChanged()
        {
            foreach (var binding in Bindings.ToArray()) binding.Refresh();
            foreach (var child in LogicalChildren)
            {
                if (!child._hasDataContext) child.OnDataContextChanged();
            }
        }

        /// <summary>The elements this one holds: children, content, items, header (for the host).</summary>
        public virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { yield break; }
        }

        internal void Adopt(object child)
        {
            var element = child as FrameworkElement;
            if (element == null) return;
            element.Parent = this;
            element.OnDataContextChanged();
        }

        public object FindName(string name)
        {
            FrameworkElement element = this;
            while (element != null)
            {
                object found;
                if (element.NameScope != null && element.NameScope.TryGetValue(name, out found)) return found;
                element = element.Parent as FrameworkElement;
            }
            return null;
        }

        /// <summary>Raises Loaded through this element's tree, as the phone does when a page is shown.</summary>
        public void RaiseLoaded()
        {
            if (Loaded != null) Loaded(this, new RoutedEventArgs());
            foreach (var child in LogicalChildren) child.RaiseLoaded();
        }
    }
}

namespace System.Windows.Input
{
    public class GestureEventArgs : RoutedEventArgs { }

    public class ManipulationStartedEventArgs : RoutedEventArgs { }
}
