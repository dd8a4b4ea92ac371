/*
 * Account and cache page. Whether the user is logged in, per CommHelper.isLoggedIn, decides which
 * of the sign-in and clear-sign-in buttons shows. Sign-in opens AuthSetup. After confirmation,
 * clearing deletes the stored login, and clearing the cache deletes the "maincache" file from
 * isolated storage. The constructor sets the buttons first, and OnNavigatedTo checks again when
 * the page is shown.
 */
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using AppStudio.Services;
using AppStudio.Data;

namespace AppStudio
{
    public partial class ContentPage : PhoneApplicationPage
    {
        
        /// <summary>
        /// Static, so every construction replaces the isolated store that ClearCache uses.
        /// </summary>
        static IsolatedStorageFile iso;
        CommHelper helper = new CommHelper();

        public Button AuthBut;
        public Button ClearAuthBut;
        internal Button CacheBut;
        public ContentPage()
        {
            InitializeComponent();
            iso = IsolatedStorageFile.GetUserStoreForApplication();
            // FindName works only after InitializeComponent has built the tree, so these lookups
            // must follow it.
            AuthBut = (Button)FindName("ButtonAuth");
            ClearAuthBut = (Button)FindName("ButtonClearAuth");
            CacheBut = (Button)FindName("ButtonCache");
            if (helper.isLoggedIn())
            {
                ClearAuthBut.Visibility = Visibility.Visible;
                AuthBut.Visibility = Visibility.Collapsed;
            }
            else
            {
                ClearAuthBut.Visibility = Visibility.Collapsed;
                AuthBut.Visibility = Visibility.Visible;
            }
        }
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            CommHelper help = new CommHelper();
            // Only the logged-in case is switched here, after a return from AuthSetup; the
            // logged-out layout comes from the constructor or ClearAuth.
            if (help.isLoggedIn())
            {
                ClearAuthBut.Visibility = Visibility.Visible;
                AuthBut.Visibility = Visibility.Collapsed;
            }
            base.OnNavigatedTo(e);
        }
        private void GoToAuth(object sender, RoutedEventArgs e)
        {
           NavigationServices.NavigateToPage("AuthSetup", "");
        }

        private void ClearAuth(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Будут удалены ваши данные, необходимые для комментирования", "NorleLia", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                helper.deleteLogin();
                ClearAuthBut.Visibility = Visibility.Collapsed;
                AuthBut.Visibility = Visibility.Visible;
            }
        }

        private void ClearCache(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show("Будут удалены все новости сохраненные в кэше", "КЭШ", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                try
                {
                    // If the file is absent there is nothing to do; an IsolatedStorageException is
                    // logged through AppLogs, not shown to the user.
                    if (iso.FileExists("maincache"))
                    {
                        iso.DeleteFile("maincache");
                    }
                }
                catch (IsolatedStorageException exc)
                {
                    // Log error
                    AppLogs.WriteInfo("DeleteCache", exc.ToString());
                }
            }
        }
    }
}
