using System;
using Microsoft.Phone.Tasks;

namespace AppStudio.Services
{
    /// <summary>
    /// Opens the app's pages by name, and web pages in the browser.
    /// </summary>
    public static class NavigationServices
    {
        /// <summary>
        /// The section whose item is being opened; the page it opens reads it.
        /// </summary>
        public static ViewModelBase CurrentViewModel { get; set; }

        /// <summary>
        /// Goes to /Views/{page}.xaml, with the parameter as its query when there is one.
        /// </summary>
        public static void NavigateToPage(string page, string parameter = null)
        {
            Navigate("/Views/" + page + ".xaml", parameter);
        }

        /// <summary>
        /// Goes to /Views/more/{page}.xaml, the settings pages.
        /// </summary>
        public static void NavigateToSettingsPage(string page, string parameter = null)
        {
            Navigate("/Views/more/" + page + ".xaml", parameter);
        }

        public static void NavigateTo(Uri uri)
        {
            new WebBrowserTask { Uri = uri }.Show();
        }

        private static void Navigate(string path, string parameter)
        {
            if (!string.IsNullOrEmpty(parameter))
            {
                path += "?" + parameter;
            }
            App.RootFrame.Navigate(new Uri(path, UriKind.Relative));
        }
    }
}
