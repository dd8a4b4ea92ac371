/*
 * Holds an empty user control: the constructor does no initialization work.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace AppStudio
{
	public partial class newTileControl : UserControl
	{


		public newTileControl()
		{
		}
	}
}
