/*
 * Converts a bound value into display text for XAML. The value's string goes through
 * Utility.DecodeHtml. When the converter parameter parses as a positive integer, the result then
 * goes through Utility.Truncate with that length. Any exception is logged and the text built so
 * far is returned, and ConvertBack throws.
 */
using System;
using Windows.UI.Xaml.Data;

namespace AppStudio.Controls
{
    public class TextPlainConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            // Starts empty, so null input, empty text or an exception thrown before any assignment
            // all yield an empty string rather than null.
            string result = string.Empty;
            try
            {
                if (value != null)
                {
                    string text = value.ToString();
                    if (text.Length > 0)
                    {
                        result = AppStudio.Data.Utility.DecodeHtml(text);

                        if (parameter != null)
                        {
                            int truncateLenght = 0;
                            // A parameter that doesn't parse leaves the length at 0, so no
                            // truncation happens. For example, "150" truncates to 150, while "abc"
                            // or "-5" keeps the full decoded text.
                            int.TryParse(parameter.ToString(), out truncateLenght);
                            if (truncateLenght > 0)
                            {
                                result = AppStudio.Data.Utility.Truncate(result, truncateLenght, false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AppLogs.WriteError("TextPlainConverter.Convert", ex);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
    }
}
