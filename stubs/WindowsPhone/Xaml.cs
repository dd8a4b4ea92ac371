// Stand-in for Silverlight's XAML loading and data binding on the phone. Application.LoadComponent builds
// the element tree of an embedded .xaml onto its component: element names map to the stand-in's types
// (default xmlns: System.Windows.Controls, .Primitives, .Documents, .Shapes, System.Windows; clr-namespace:
// that namespace), x:Name goes into the root's name scope, an attribute naming an event hooks the
// component's method of that name, plain values are set, {StaticResource} and attached properties are
// skipped, a DataTemplate keeps its content unbuilt, children go to Children / Items / Inlines / Content /
// Child, property elements to that property. {Binding Path} reads the inherited DataContext and is read
// again on PropertyChanged along the path; Mode=TwoWay on a dependency property writes back to the source.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Xml.Linq;

namespace System.Windows
{
    public partial class Application
    {
        public UIElement RootVisual { get; set; }

        public SilverlightHost Host { get; } = new SilverlightHost();

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            var text = resourceLocator.OriginalString;
            var path = text.Substring(text.IndexOf(";component/", StringComparison.Ordinal) + ";component/".Length);
            using (var stream = component.GetType().Assembly.GetManifestResourceStream(path))
            {
                if (stream == null) throw new InvalidOperationException("No XAML resource " + path);
                new XamlLoader(component).Fill(component, XDocument.Load(stream).Root);
            }
        }
    }

    public class SilverlightHost
    {
        public Content Content { get; } = new Content();
    }

    /// <summary>The phone's screen, in the portrait size of a WVGA phone.</summary>
    public class Content
    {
        /// <summary>
        /// These are fixed values; on a phone they follow the device, so a 720p phone reports a
        /// height of 853.
        /// </summary>
        public double ActualWidth { get { return 480; } }
        public double ActualHeight { get { return 800; } }
    }

    internal class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private const string Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces =
            { "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Documents", "System.Windows.Shapes", "System.Windows" };

        private readonly object _component;
        private readonly Dictionary<string, object> _scope = new Dictionary<string, object>();

        internal XamlLoader(object component) { _component = component; }

        internal void Fill(object target, XElement element)
        {
            var root = target as FrameworkElement;
            if (target == _component && root != null) root.NameScope = _scope;
            foreach (var attribute in element.Attributes()) Apply(target, attribute);
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    AddChild(target, Create(child));
                    continue;
                }
                var property = FindProperty(target.GetType(), child.Name.LocalName.Substring(dot + 1));
                var owner = child.Name.LocalName.Substring(0, dot);
                var ownType = target.GetType();
                while (ownType != null && ownType.Name != owner) ownType = ownType.BaseType;
                if (property == null || ownType == null) continue;
                var current = property.GetValue(target);
                if (current is ResourceDictionary)
                {
                    foreach (var resource in child.Elements())
                    {
                        var key = (string)resource.Attribute(XName.Get("Key", Xaml)) ?? (string)resource.Attribute(XName.Get("Name", Xaml));
                        ((ResourceDictionary)current)[key] = Create(resource);
                    }
                }
                else if (property.CanWrite && child.Elements().Any())
                {
                    property.SetValue(target, Create(child.Elements().First()));
                }
            }
        }

        private object Create(XElement element)
        {
            var type = Resolve(element.Name);
            if (type == typeof(DataTemplate))
            {
                var content = element.Elements().First();
                var template = new DataTemplate { Build = () => (FrameworkElement)new XamlLoader(_component).Create(content) };
                Name(template, element);
                return template;
            }
            var created = Activator.CreateInstance(type);
            Fill(created, element);
            return created;
        }

        private void Name(object target, XElement element)
        {
            var name = (string)element.Attribute(XName.Get("Name", Xaml));
            if (name != null) _scope[name] = target;
        }

        private static Type Resolve(XName name)
        {
            var candidates = name.NamespaceName == Presentation
                ? PresentationNamespaces.Select(n => n + "." + name.LocalName)
                : new[] { name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0] + "." + name.LocalName };
            foreach (var candidate in candidates)
            {
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var type = assembly.GetType(candidate);
                    if (type != null) return type;
                }
            }
            throw new InvalidOperationException("The phone stand-in has no element " + name);
        }

        private void Apply(object target, XAttribute attribute)
        {
            var name = attribute.Name.LocalName;
            var value = attribute.Value;
            if (attribute.IsNamespaceDeclaration) return;
            if (attribute.Name.NamespaceName == Xaml)
            {
                if (name == "Name")
                {
                    _scope[value] = target;
                    var named = FindProperty(target.GetType(), "Name");
                    if (named != null) named.SetValue(target, value);
                }
                return;
            }
            if (name.Contains(".")) return;
            var handler = target.GetType().GetEvent(name);
            if (handler != null)
            {
                var method = _component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, _component, method));
                return;
            }
            var property = FindProperty(target.GetType(), name);
            if (property == null || !property.CanWrite) return;
            if (value.StartsWith("{Binding", StringComparison.Ordinal))
            {
                ((FrameworkElement)target).Bindings.Add(new Data.Binding((FrameworkElement)target, property, value));
                return;
            }
            if (value.StartsWith("{", StringComparison.Ordinal)) return;
            object converted;
            if (TryConvert(value, property.PropertyType, out converted)) property.SetValue(target, converted);
        }

        private static void AddChild(object parent, object child)
        {
            foreach (var collection in new[] { "Children", "Items", "Inlines" })
            {
                var property = FindProperty(parent.GetType(), collection);
                if (property != null)
                {
                    ((IList)property.GetValue(parent)).Add(child);
                    return;
                }
            }
            var single = FindProperty(parent.GetType(), "Content") ?? FindProperty(parent.GetType(), "Child");
            if (single == null) throw new InvalidOperationException(parent.GetType() + " takes no child");
            single.SetValue(parent, child);
        }

        /// <summary>The property as the most derived type declares it (a control may hide its base's).</summary>
        internal static PropertyInfo FindProperty(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (property != null) return property;
            }
            return null;
        }

        /// <summary>
        /// Converts only strings, enums, bools, ints, doubles and Thickness; a property of any
        /// other type, such as a brush, stays unset, where Silverlight's parser converts it. Bad
        /// text throws from the Parse call, so Width="Auto", which Silverlight reads as NaN, throws
        /// FormatException here.
        /// </summary>
        internal static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            var invariant = CultureInfo.InvariantCulture;
            if (type == typeof(string) || type == typeof(object)) value = text;
            else if (type.IsEnum) value = Enum.Parse(type, text);
            else if (type == typeof(bool) || type == typeof(bool?)) value = bool.Parse(text);
            else if (type == typeof(double)) value = double.Parse(text, invariant);
            else if (type == typeof(int)) value = int.Parse(text, invariant);
            else if (type == typeof(Thickness))
            {
                var parts = text.Split(',').Select(p => double.Parse(p, invariant)).ToArray();
                // Takes one value or four: a two-value Thickness, which Silverlight reads as
                // left-right and top-bottom, throws IndexOutOfRangeException here.
                value = parts.Length == 1 ? new Thickness(parts[0]) : new Thickness(parts[0], parts[1], parts[2], parts[3]);
            }
            return value != null;
        }
    }
}

namespace System.Windows.Data
{
    /// <summary>A {Binding} of one element's property to a path on its data context.</summary>
    internal class Binding
    {
        private readonly FrameworkElement _target;
        private readonly PropertyInfo _property;
        private readonly string[] _path;
        private readonly List<Action> _unsubscribe = new List<Action>();
        private bool _updating;

        internal Binding(FrameworkElement target, PropertyInfo property, string markup)
        {
            _target = target;
            _property = property;
            var parts = markup.Substring("{Binding".Length).TrimEnd('}').Split(',').Select(p => p.Trim()).ToList();
            // Only the path and Mode=TwoWay are read, and Converter, StringFormat, ElementName and
            // the other options are ignored, unlike Silverlight. For example, "{Binding Title,
            // Mode=TwoWay}" gives the path Title and turns on write-back.
            var path = parts.FirstOrDefault(p => p.Length > 0 && !p.Contains("=")) ?? parts.Where(p => p.StartsWith("Path=")).Select(p => p.Substring(5)).FirstOrDefault() ?? "";
            _path = path.Length == 0 ? new string[0] : path.Split('.');
            if (parts.Contains("Mode=TwoWay")) target.ValueChanged += WriteBack;
        }

        /// <summary>Reads the path again from the data context and sets the target property.</summary>
        internal void Refresh()
        {
            foreach (var unsubscribe in _unsubscribe) unsubscribe();
            _unsubscribe.Clear();
            var source = _target.DataContext;
            foreach (var step in _path)
            {
                if (source == null) break;
                Watch(source, step);
                var property = SourceProperty(source, step);
                source = property == null ? null : property.GetValue(source);
            }
            if (source == null && _property.PropertyType.IsValueType) return;
            // The only conversion tried is to string; Silverlight's binding also uses its default
            // converters, so a string source on a double property, which Silverlight would parse,
            // leaves the property unchanged here.
            if (source != null && !_property.PropertyType.IsInstanceOfType(source))
            {
                if (_property.PropertyType != typeof(string)) return;
                source = source.ToString();
            }
            _updating = true;
            try { _property.SetValue(_target, source); }
            finally { _updating = false; }
        }

        private void Watch(object source, string step)
        {
            var notifying = source as INotifyPropertyChanged;
            if (notifying == null) return;
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == step) Refresh();
            };
            notifying.PropertyChanged += handler;
            _unsubscribe.Add(() => notifying.PropertyChanged -= handler);
        }

        private void WriteBack(DependencyProperty dp)
        {
            if (_updating || dp.Name != _property.Name || _path.Length == 0) return;
            var source = _target.DataContext;
            for (var i = 0; i < _path.Length - 1 && source != null; i++) source = SourceProperty(source, _path[i]).GetValue(source);
            if (source == null) return;
            SourceProperty(source, _path[_path.Length - 1]).SetValue(source, _property.GetValue(_target));
        }

        private static PropertyInfo SourceProperty(object source, string name)
        {
            return XamlLoader.FindProperty(source.GetType(), name);
        }
    }
}
