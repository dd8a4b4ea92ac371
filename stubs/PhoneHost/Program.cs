// The start: does the phone's part and no more. It reads the app's WMAppManifest.xml, creates the app's
// Application on the UI thread, navigates to the DefaultTask page (or to the page URIs given, in turn, as a
// toast, a tile or the user does), lets each page load, prints what the last one shows (its texts and each
// list's items) and what the phone recorded, saves the settings as the phone does when an app closes, and
// ends.
// With --agent it does the phone's part of a scheduled run instead: when the app has scheduled its "MainTile"
// periodic task, it creates the agent that the manifest's ExtendedTask names, invokes it with that task,
// waits for NotifyComplete (25 seconds at most, as the phone), records the run on the task, prints the
// toasts shown and the primary tile, and saves the settings.
// --tap NAME among the page URIs is the user's tap on the shown page's element of that name.
//   PhoneHost [PAGE-URI | --tap NAME]... | --agent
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

if (args.Length > 0 && args[0] == "--agent")
{
    var agentInfo = manifest.Descendants("BackgroundServiceAgent").First();
    var agentType = Assembly.Load((string)agentInfo.Attribute("Source")).GetType((string)agentInfo.Attribute("Type"));
    var task = Microsoft.Phone.Scheduler.ScheduledActionService.Find("MainTile") as Microsoft.Phone.Scheduler.PeriodicTask;
    if (task == null)
    {
        Console.WriteLine("no \"MainTile\" task is scheduled: the agent does not run");
        return 0;
    }
    var agent = (Microsoft.Phone.Scheduler.ScheduledTaskAgent)Activator.CreateInstance(agentType);
    var completed = agent.Run(task, TimeSpan.FromSeconds(25));
    WaitUntilQuiet();
    Console.WriteLine("agent " + (completed ? "completed" : "did not complete"));
    dispatcher.Invoke(() =>
    {
        PrintTile();
        IsolatedStorageSettings.ApplicationSettings.Save();
        return 0;
    });
    return completed && dispatcher.Errors.Count == 0 ? 0 : 1;
}

var frame = dispatcher.Invoke(() => (PhoneApplicationFrame)((Application)Activator.CreateInstance(app.GetTypes().First(t => t.IsSubclassOf(typeof(Application))))).RootVisual);
var steps = args.Length > 0 ? args : new[] { "/" + (string)manifest.Descendants("DefaultTask").First().Attribute("NavigationPage") };
for (var i = 0; i < steps.Length; i++)
{
    var step = steps[i];
    var name = step == "--tap" ? steps[++i] : null;
    dispatcher.Invoke(() =>
    {
        if (name == null)
        {
            frame.Navigate(new Uri(step, UriKind.Relative));
            return 0;
        }
        var element = ((FrameworkElement)frame.Content).FindName(name);
        Console.WriteLine("tap " + name);
        if (element is ToggleSwitch toggle) toggle.RaiseClick();
        else if (element is Button button) button.RaiseClick();
        else ((UIElement)element).RaiseTap();
        return 0;
    });
    WaitUntilQuiet();
}
dispatcher.Invoke(() =>
{
    Console.WriteLine("== " + frame.CurrentSource);
    Print((FrameworkElement)frame.Content, "");
    var bar = ((PhoneApplicationPage)frame.Content).ApplicationBar;
    if (bar != null && bar.IsVisible)
    {
        Console.WriteLine("app bar: " + string.Join(", ", bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>()).Select(b => b.Text)));
    }
    PrintTile();
    IsolatedStorageSettings.ApplicationSettings.Save();
    return 0;
});
return dispatcher.Errors.Count == 0 ? 0 : 1;

static void PrintTile()
{
    var tile = ShellTile.ActiveTiles.First().Data as FlipTileData;
    if (tile != null) Console.WriteLine("primary tile: back title '" + tile.BackTitle + "', image " + tile.BackgroundImage + ", wide back " + tile.WideBackBackgroundImage + ", count " + tile.Count);
}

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
