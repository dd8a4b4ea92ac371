// The start: does the phone's part and no more. It reads the app's WMAppManifest.xml, creates the app's
// Application on the UI thread, navigates to the DefaultTask page (or to the page URI given, as a toast or
// a tile does), lets the page load, prints what it shows (its texts and each list's items) and what the
// phone recorded, saves the settings as the phone does when an app closes, and ends.
//   PhoneHost [PAGE-URI]
using System.IO.IsolatedStorage;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using AppStudio.Data;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

var app = Assembly.Load("AppStudio");
XElement manifest;
using (var stream = app.GetManifestResourceStream("Properties/WMAppManifest.xml")) manifest = XDocument.Load(stream).Root;
IsolatedStorageFile.GetUserStoreForApplication().CreateDirectory("Shared/ShellContent");
var dispatcher = Deployment.Current.Dispatcher;

var pageUri = args.Length > 0 ? args[0] : "/" + (string)manifest.Descendants("DefaultTask").First().Attribute("NavigationPage");
var frame = dispatcher.Invoke(() =>
{
    var application = (Application)Activator.CreateInstance(app.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
    var rootFrame = (PhoneApplicationFrame)application.RootVisual;
    rootFrame.Navigate(new Uri(pageUri, UriKind.Relative));
    return rootFrame;
});
WaitUntilQuiet();
dispatcher.Invoke(() =>
{
    Console.WriteLine("== " + frame.CurrentSource);
    Print((FrameworkElement)frame.Content, "");
    var bar = ((PhoneApplicationPage)frame.Content).ApplicationBar;
    if (bar != null && bar.IsVisible)
    {
        Console.WriteLine("app bar: " + string.Join(", ", bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).Select(b => b.Text)));
    }
    var tile = ShellTile.ActiveTiles.First().Data as FlipTileData;
    if (tile != null) Console.WriteLine("primary tile: back title '" + tile.BackTitle + "', image " + tile.BackgroundImage + ", count " + tile.Count);
    IsolatedStorageSettings.ApplicationSettings.Save();
    return 0;
});
return dispatcher.Errors.Count == 0 ? 0 : 1;

// Waits until the UI thread has had nothing to do for a while: the page has loaded what it loads.
void WaitUntilQuiet()
{
    var start = DateTime.UtcNow;
    while (DateTime.UtcNow - start < TimeSpan.FromSeconds(30))
    {
        Thread.Sleep(100);
        if (dispatcher.IsIdle && DateTime.UtcNow - dispatcher.LastActivity > TimeSpan.FromSeconds(1.5)) return;
    }
}

static void Print(FrameworkElement element, string indent)
{
    if (element.Visibility == Visibility.Collapsed || element is System.Windows.Controls.Primitives.Popup { IsOpen: false }) return;
    var text = element is TextBlock block ? block.Text ?? string.Concat(block.Inlines.OfType<System.Windows.Documents.Run>().Select(r => r.Text))
        : element is ContentControl control && control.Content is string content ? content
        : element is TextBox box ? box.Text : null;
    if (!string.IsNullOrEmpty(text)) Console.WriteLine(indent + text);
    var items = element is LongListSelector list ? list.ItemsSource : element is ItemsControl itemsControl ? itemsControl.ItemsSource : null;
    foreach (var item in items?.Cast<object>() ?? Enumerable.Empty<object>())
    {
        Console.WriteLine(indent + "- " + Describe(item));
    }
    foreach (var child in element.LogicalChildren) Print(child, indent + "  ");
}

// An item as a list shows it: its title (else author or post title), then its text.
static string Describe(object item)
{
    if (item is not BindableSchemaBase schema) return item.ToString();
    var title = new[] { schema.DefaultTitle, schema.GetValue("cauthor"), schema.GetValue("posttitle") }.FirstOrDefault(v => !string.IsNullOrEmpty(v));
    var text = new[] { schema.DefaultSummary, schema.GetValue("ccontent") }.FirstOrDefault(v => !string.IsNullOrEmpty(v));
    return text == null ? title : title + ": " + text;
}
