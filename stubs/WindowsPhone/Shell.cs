// Stand-in for the phone's shell: the Start screen's tiles (ShellTile.ActiveTiles holds the app's primary
// tile first; Update keeps the data; Create pins a secondary tile, once a URI), toasts and the launchers,
// which record what they were given (WindowsPhone.Recorded) instead of leaving the app.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using WindowsPhone;

namespace Microsoft.Phone.Shell
{
    public abstract class ShellTileData
    {
        public string Title { get; set; }
    }

    public class FlipTileData : ShellTileData
    {
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
        public string WideBackContent { get; set; }
        public int? Count { get; set; }
        public Uri SmallBackgroundImage { get; set; }
        public Uri BackgroundImage { get; set; }
        public Uri BackBackgroundImage { get; set; }
        public Uri WideBackgroundImage { get; set; }
        public Uri WideBackBackgroundImage { get; set; }
    }

    public class ShellTile
    {
        private static readonly List<ShellTile> Tiles = new List<ShellTile> { new ShellTile { NavigationUri = new Uri("/", UriKind.Relative) } };

        public static IEnumerable<ShellTile> ActiveTiles { get { return Tiles.ToArray(); } }

        public Uri NavigationUri { get; private set; }

        /// <summary>What the tile shows now.</summary>
        public ShellTileData Data { get; private set; }

        public void Update(ShellTileData data) { Data = data; }

        /// <summary>
        /// Unlike the phone, where pinning sends the user to the Start screen and suspends the app,
        /// this stub keeps the app running; it also ignores supportsWideTile, which on the phone
        /// lets the tile be resized to wide.
        /// </summary>
        public static void Create(Uri navigationUri, ShellTileData initialData, bool supportsWideTile)
        {
            if (Tiles.Exists(t => t.NavigationUri.OriginalString == navigationUri.OriginalString))
            {
                throw new InvalidOperationException("A tile with this URI is already pinned");
            }
            Tiles.Add(new ShellTile { NavigationUri = navigationUri, Data = initialData });
            Recorded.Add("ShellTile.Create", navigationUri.OriginalString);
        }
    }

    public class ShellToast
    {
        public string Title { get; set; }
        public string Content { get; set; }
        public Uri NavigationUri { get; set; }

        public void Show() { Recorded.Add("ShellToast", Title + Content + " -> " + NavigationUri); }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show() { Recorded.Add("WebBrowserTask", Uri.ToString()); }
    }

    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        /// <summary>Opens the store entry; the id must be a GUID.</summary>
        public void Show()
        {
            Guid.Parse(ContentIdentifier);
            Recorded.Add("MarketplaceDetailTask", ContentIdentifier);
        }
    }

    public class ShareLinkTask
    {
        public string Title { get; set; }
        public Uri LinkUri { get; set; }
        public string Message { get; set; }

        public void Show() { Recorded.Add("ShareLinkTask", Title + " " + LinkUri); }
    }

    public class ShareStatusTask
    {
        public string Status { get; set; }

        public void Show() { Recorded.Add("ShareStatusTask", Status); }
    }
}

namespace Windows.System
{
    public static class Launcher
    {
        public static Task<bool> LaunchUriAsync(Uri uri)
        {
            Recorded.Add("Launcher", uri.OriginalString);
            // Always answers true, where on the phone the result tells whether an app was launched
            // for the URI.
            return Task.FromResult(true);
        }
    }
}
