/*
 * Builds a WPF tile control that can show an image in its headlineImage element and carries a
 * background brush, count and headline as public properties. The image constructor falls back to
 * the TransparentBrush resource for the background.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;


namespace AppStudio
{
    public partial class doubleTileControl : UserControl
    {
        public SolidColorBrush BackColour { get; set; }
        public string Count { get; set; }
        public string Headline { get; set; }

        //constructor for with an image
        public doubleTileControl(BitmapImage image) 
        {
            if (BackColour == null)
            {
                BackColour = (SolidColorBrush)Resources["TransparentBrush"];
            }
            InitializeComponent();

            // A null image skips assignment, leaving headlineImage as the XAML defines it.
            if (image != null)
            {
                try
                {
                    headlineImage.Source = image;
                }
                catch (Exception e)
                {
                    // A failed assignment is logged instead of rethrown, so the control is still
                    // created.
                    AppLogs.WriteError("doubleTileControl", e);
                }
            }
        }

        //contructor for without an image
        public doubleTileControl() 
        {
            InitializeComponent();
        }
    }
}
