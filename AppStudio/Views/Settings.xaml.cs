/*
 * Settings menu page: tapping an entry opens the settings page named in its StackPanel's Tag, and
 * Back goes to MainPage while _isDeepLink is set.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Controls;
using AppStudio.Services;
using AppStudio.Data;
using AppStudio.Controls;
using System.ComponentModel;


namespace AppStudio
{
    public partial class Settings : PhoneApplicationPage
    {
        /// <summary>
        /// Starts false; while true, OnBackKeyPress cancels Back and goes to MainPage.
        /// </summary>
        bool _isDeepLink = false;



        public Settings()
        {
            InitializeComponent();
        }

        
        /// <summary>
        /// After a deep link, Back goes to MainPage once, in place of the key's own back navigation.
        /// </summary>
        protected override void OnBackKeyPress(CancelEventArgs e)
        {
            if (_isDeepLink)
            {
                _isDeepLink = false;
                e.Cancel = true;
                NavigationServices.NavigateToPage("MainPage", "");
            }
        }
        
        private void GoToPage(object sender, System.Windows.Input.GestureEventArgs e)
        {
            // The StackPanel's Tag holds the name passed on as the target settings page.
            String tag = ((StackPanel)(sender)).Tag.ToString();
            NavigationServices.NavigateToSettingsPage(tag, "");
        }
    }
}
