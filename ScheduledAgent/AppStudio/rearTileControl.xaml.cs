/*
 * Declares a user control whose constructor is empty and adds nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AppStudio
{
	public partial class rearTileControl : UserControl
	{


		public rearTileControl()
		{
		}
	}
}
