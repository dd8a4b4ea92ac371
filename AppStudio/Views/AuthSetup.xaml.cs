/*
 * Login page for commenting. The constructor sets the label texts and hides the progress bar. The
 * login button reads the user name and password and shows the bar. When both contain
 * non-whitespace characters, it hands them, with the page itself, to the app's comment helper.
 * loginFailure and goBack hide the bar again, and goBack also returns to the previous page. The
 * registration button opens a web page in the phone browser.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using AppStudio;
using Microsoft.Phone.Tasks;
using AppStudio.Data;

using System.Text.RegularExpressions;

namespace AppStudio
{
    public partial class AuthSetup : PhoneApplicationPage
    {
        public PostViewModels PostModels { get; private set; }
        public SectionCommViewModel cdata { get; private set; }
        public ProgressBar ProgressBar;

        public AuthSetup()
        {
            InitializeComponent();
            // The bar is found by name and kept in a public field, hidden until a login starts.
            ProgressBar = (ProgressBar)FindName("prBar");
            ProgressBar.Visibility = Visibility.Collapsed;
            AuthTitle.Text = "Авторизация";
            RunText.Text = "Для комментирования новостей вам необходимо иметь аккаунт на NorleLia.ru. Вы можете авторизоваться или пройти регистрацию по ссылке ниже";
            RegButton.Content = "регистрация";
            LoginTitle.Text = "Логин";
            PassTitle.Text = "Пароль";
            LoginButton.Content = "Войти";
        }

        /// <summary>
        /// The response is not read, so the user stays on this page and can retry.
        /// </summary>
        public void loginFailure(CommentResponse response)
        {
            ProgressBar.Visibility = Visibility.Collapsed;
        }

        public void goBack()
        {
            ProgressBar.Visibility = Visibility.Collapsed;
            // GoBack throws when there is no back entry; the error is logged instead.
            try 
            {
                NavigationService.GoBack();
            } catch (Exception ex)
            {
                AppLogs.WriteError("loginfailure", ex.ToString());
            }
        }
        private void finish(object sender, RoutedEventArgs e)
        {
            ProgressBar.Visibility = Visibility.Visible;
            txtUser = (TextBox)FindName("txtUser");
            string user = txtUser.Text;
            txtPassword = (PasswordBox)FindName("txtPassword");
            string password = txtPassword.Password;
            // A whitespace-only value such as "  " counts as empty, so the bar is hidden and no
            // login is attempted; the non-empty values are sent exactly as typed, spaces included.
            if ((notEmpty(user)) && (notEmpty(password)))
            {                
                App.getCommentHelper().logIn(user, password, this);                
            }
            else
            {
                ProgressBar.Visibility = Visibility.Collapsed;
            }
        }
        private bool notEmpty(string input)
        {
            if (input != null)
            {
                // Removes every whitespace character, so " a b " becomes "ab" and passes, while
                // "\t " becomes "" and fails.
                input = Regex.Replace(input, @"(\s*)", "");
                return !input.Equals("");
            }
            return false;
        }


       private void register(object sender, RoutedEventArgs e)
        {
            WebBrowserTask webBrowserTask = new WebBrowserTask();
            webBrowserTask.Uri = new Uri("http://norlelia.ru/registration", UriKind.Absolute);
            // A failed launch is logged under "register" rather than thrown.
            try 
            {
                webBrowserTask.Show();
            } catch (Exception ex)
            {
                AppLogs.WriteError("register", ex.ToString());
            }
        }
    }
}
