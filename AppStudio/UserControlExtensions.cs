/*
 * Lays out a UserControl off-screen at a given size, draws it into a WriteableBitmap, and saves it
 * as a PNG file in isolated storage. It returns whether this succeeded, which TileRenderer uses to
 * decide whether to continue updating a tile.
 */
using System;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Telerik.Windows.Controls.PngEncoder;

namespace AppStudio
{
    public static class UserControlExtensions
    {
        static IsolatedStorageFile iso = IsolatedStorageFile.GetUserStoreForApplication();

        /// <summary>
        /// Cached bitmap, reused only when the requested size matches. It is cleared after each
        /// successful save.
        /// </summary>
        private static WriteableBitmap bmp = null;

        public static Boolean renderJpeg(this UserControl control, String fileName, int width, int height)
        {

            try
            {

                // Binding the control to itself lets its XAML bindings read its own properties,
                // such as Count and Headline.
                control.DataContext = control;

                // The control is not in the visual tree, so explicit Measure and Arrange give it a
                // size. Without them it would render at zero size.
                control.Measure(new Size(width, height));
                control.Arrange(new Rect(0.0, 0.0, width, height));

                if (bmp == null || bmp.PixelWidth != width || bmp.PixelHeight != height)
                    bmp = new WriteableBitmap(width, height);

                bmp.Render(control, null);
                bmp.Invalidate();

                // CreateFile replaces any existing file, so each call overwrites the previous
                // image.
                using (IsolatedStorageFileStream filestream = iso.CreateFile(fileName))
                {
                    PNGWriter.WritePNG(bmp, filestream);
                }

                bmp = null;
                return true;
            }
            catch(Exception ex)
            {
                // Any failure in layout, rendering or writing is logged and reported as false
                // instead of thrown.
                AppLogs.WriteError("renderJpeg",ex);
                return false;
            }

            
            

        }

    }
}
