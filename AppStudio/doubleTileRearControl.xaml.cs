using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Text;

namespace AppStudio
{
    /// <summary>
    /// Notice how the constructor in the control sets the BackColour.  The default value is
    /// TransparentBrush, looked up in the control's resources.
    /// </summary>
    public partial class doubleTileRearControl : UserControl
    {
        /// <summary>
        /// Set from the control's resources in the constructor when no colour is given.
        /// </summary>
        public SolidColorBrush BackColour { get; set; }
        private List<string> headlines = new List<string>();

        /// <summary>
        /// Gets or sets the headlines list.
        /// </summary>
        /// <value>The headlines.</value>
        public List<string> Headlines { get { return headlines; } set { headlines = value; } }

        /// <summary>
        /// Gets the headlines as a string.
        /// </summary>
        /// <value>The headlines string.</value>
        public string HeadlinesString
        {
            get
            {
                StringBuilder ret = new StringBuilder();
                foreach (string s in headlines)
                {
                    // Each headline becomes its own line prefixed with a bullet; an empty list
                    // yields an empty string.
                    ret.AppendLine(string.Format("\u2022 {0}", s));
                }

                return ret.ToString();
            }         
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="doubleTileRearControl"/> class.
        /// </summary>
        public doubleTileRearControl()
        {
            // The lookup runs before InitializeComponent, so it reads only resources already in
            // the control's Resources at that point.
            if (this.BackColour == null)
            {
                this.BackColour = (SolidColorBrush)this.Resources["TransparentBrush"];
            }
            InitializeComponent();
        }
    }
}
