using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AppStudio
{
    /// <summary>
    /// Notice how the constructor in the control sets the BackColour.  The default value is
    /// TransparentBrush, looked up in the control's resources.
    /// </summary>
    public partial class newTileControl : UserControl
    {
        /// <summary>
        /// Defaults to TransparentBrush from the control's resources in the constructor.
        /// </summary>
        public SolidColorBrush BackColour { get; set; }
        public string Count { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="newTileControl"/> class.
        /// </summary>
        public newTileControl()
        {
            // Resolved before InitializeComponent, so it depends only on resources already in the
            // control's Resources at that point.
            if (this.BackColour == null)
            {
                this.BackColour = (SolidColorBrush)this.Resources["TransparentBrush"];
            }

            InitializeComponent();
        }
    }
}
