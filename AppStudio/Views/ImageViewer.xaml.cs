/*
 * Page that shows one picture: on navigation it reads the "url" query parameter and loads that
 * address into ViewedImage, and a value that is not an absolute URI makes the Uri constructor
 * throw; without the parameter nothing changes.
 */
using System;
using System.Windows.Media.Imaging;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;

namespace AppStudio
{
    /// <summary>
    /// Shows the picture whose address comes as the "url" parameter.
    /// </summary>
    public partial class ImageViewer : PhoneApplicationPage
    {
        public ImageViewer()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            string url;
            if (NavigationContext.QueryString.TryGetValue("url", out url))
            {
                ViewedImage.Source = new BitmapImage(new Uri(url, UriKind.Absolute));
            }
            base.OnNavigatedTo(e);
        }
    }
}
