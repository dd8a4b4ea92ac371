/*
 * Turns a bound image path into a BitmapImage, decoded at the pixel height given by the converter
 * parameter. Paths starting with "/" are resolved as package files through ms-appx. Any other path
 * must already be an absolute URI. On null or empty input, or after a logged exception, the
 * original value is returned unchanged.
 */
using System;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media.Imaging;

namespace AppStudio.Controls
{
    public class ThumbnailConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            try
            {
                if (value != null && value.ToString() != string.Empty)
                {
                    Uri uriSource = null;
                    string imagePath = value.ToString();
                    if (imagePath.StartsWith("/"))
                    {
                        uriSource = new Uri("ms-appx://" + imagePath, UriKind.Absolute);
                    }
                    else
                    {
                        // A relative path without a leading slash makes this constructor throw,
                        // which lands in the catch below.
                        uriSource = new Uri(imagePath, UriKind.Absolute);
                    }

                    // Convert.ToInt32 gives 0 for a null parameter, while a non-numeric parameter
                    // throws and falls through to the catch.
                    return new BitmapImage(uriSource)
                    {
                        CreateOptions = BitmapCreateOptions.None,
                        DecodePixelHeight = System.Convert.ToInt32(parameter),
                    };
                }
            }
            catch (Exception ex)
            {
                AppLogs.WriteError("ThumbnailConverter.Convert", ex);
            }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }
}
