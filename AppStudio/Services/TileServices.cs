/*
 * Builds a flip tile from a TileInfo and creates it with the page address as its navigation
 * target. That same address is the key for telling whether the page is already pinned.
 */
using System;
using System.Linq;
using Microsoft.Phone.Shell;

namespace AppStudio.Services
{
    /// <summary>
    /// Pins secondary tiles to the Start screen.
    /// </summary>
    public static class TileServices
    {
        public class TileInfo
        {
            public string Id { get; set; }
            public string Title { get; set; }
            public string BackTitle { get; set; }
            public string BackContent { get; set; }
            public string BackgroundImagePath { get; set; }
            public string BackBackgroundImagePath { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Pins a tile that opens the page; a page already pinned is not pinned again.
        /// </summary>
        public static bool PinTostart(string page, TileInfo info, object item)
        {
            var uri = new Uri("/Views/" + page + ".xaml", UriKind.Relative);
            // Compares the relative address text, for example "/Views/Post.xaml", with the
            // navigation address of each live tile, so the same page with a different query would
            // count as not yet pinned.
            if (ShellTile.ActiveTiles.Any(tile => tile.NavigationUri.OriginalString == uri.OriginalString))
            {
                return false;
            }
            // The final false creates the tile without wide-size support. Both image paths accept
            // relative or absolute addresses.
            ShellTile.Create(uri, new FlipTileData
            {
                Title = info.Title,
                BackTitle = info.BackTitle,
                BackContent = info.BackContent,
                BackgroundImage = new Uri(info.BackgroundImagePath, UriKind.RelativeOrAbsolute),
                BackBackgroundImage = new Uri(info.BackBackgroundImagePath, UriKind.RelativeOrAbsolute),
                Count = info.Count
            }, false);
            // True tells the caller that a new tile was created.
            return true;
        }
    }
}
