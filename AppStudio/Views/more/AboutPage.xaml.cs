/*
 * About page; its constructor only loads the XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;

namespace AppStudio
{
    public partial class AboutPage : PhoneApplicationPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
