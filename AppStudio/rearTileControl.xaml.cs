/*
 * Code-behind for a tile control that, when given an image, shows it in headlineImage and logs any
 * assignment error instead of throwing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace AppStudio
{
	public partial class rearTileControl : UserControl
	{
		public SolidColorBrush BackColour {get;set;}
		public string Headline {get;set;}

		public rearTileControl(BitmapImage image)
		{
			if(BackColour == null)
				BackColour = (SolidColorBrush)Resources["TransparentBrush"];

			InitializeComponent();

			if(image != null){
				try{
					headlineImage.Source = image;
				}
				catch(Exception ex){
					AppLogs.WriteError("rearTileControl",ex);
				}
			}
		}

		/// <summary>
		/// Leaves BackColour unset and the image as the markup defines it.
		/// </summary>
		public rearTileControl()
		{
			InitializeComponent();
		}
	}
}
