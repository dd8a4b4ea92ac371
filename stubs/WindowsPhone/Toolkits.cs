// Stand-ins for outside phone libraries the post page uses. MSPToolkit's HTMLViewer is a small working
// replacement: it shows its Html as text blocks and images (parsed by HtmlAgilityPack), and a tap on an
// image raises ImageClick with that Image. MyToolkit's YouTube player and the Pocket client are plain
// stand-ins that record what they were asked (WindowsPhone.Recorded).
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using HtmlAgilityPack;
using WindowsPhone;

namespace MSPToolkit.Controls
{
    public class ImageClickEventArgs : EventArgs { }

    public class HTMLViewer : StackPanel
    {
        private string _html;

        public event EventHandler<ImageClickEventArgs> ImageClick;

        public string Html
        {
            get { return _html; }
            set
            {
                _html = value;
                Children.Clear();
                var document = new HtmlDocument();
                document.LoadHtml(value ?? "");
                foreach (var node in document.DocumentNode.Descendants())
                {
                    if (node.Name == "img")
                    {
                        var image = new Image { Source = new BitmapImage(new Uri(node.GetAttributeValue("src", ""), UriKind.RelativeOrAbsolute)) };
                        image.Tap += (sender, e) => { if (ImageClick != null) ImageClick(sender, new ImageClickEventArgs()); };
                        Children.Add(image);
                    }
                    else if (node.NodeType == HtmlNodeType.Text && node.InnerText.Trim().Length > 0)
                    {
                        Children.Add(new TextBlock { Text = HtmlEntity.DeEntitize(node.InnerText) });
                    }
                }
            }
        }
    }
}

namespace MyToolkit.Multimedia
{
    public enum YouTubeQuality { Quality480P }

    public static class YouTube
    {
        /// <summary>Stops a video this app plays; none plays here.</summary>
        public static bool CancelPlay() { return false; }

        public static Task PlayWithPageDeactivationAsync(string youTubeId, bool manualActivatePage, YouTubeQuality maxQuality)
        {
            Recorded.Add("YouTube", youTubeId);
            return Task.CompletedTask;
        }
    }
}

namespace MyToolkit.Controls
{
    public class YouTubeButton : Button
    {
        public string YouTubeID { get; set; }
    }
}

namespace PocketWP
{
    public static class PocketHelper
    {
        public static void AddItemToPocket(string url, string tags, string title, string tweetId, Action<bool> callback)
        {
            Recorded.Add("Pocket", url);
        }
    }
}
