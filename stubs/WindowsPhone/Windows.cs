// Stand-in for Silverlight's System.Windows basics on the phone: Application (its resources hold the
// phone's theme brush PhoneAccentBrush), Visibility, Thickness and MessageBox, which records what it shows
// (WindowsPhone.Recorded) and answers what the host set (OK unless a host or test sets another answer).
using System.Collections.Generic;
using System.Windows.Media;

namespace System.Windows
{
    public enum Visibility { Visible, Collapsed }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }

        public Thickness(double uniform) : this(uniform, uniform, uniform, uniform) { }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    /// <summary>Resources by key; a missing key reads as null, as in Silverlight.</summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { object value; return TryGetValue(key, out value) ? value : null; }
            set { base[key] = value; }
        }
    }

    public partial class Application
    {
        public Application()
        {
            Current = this;
            Resources["PhoneAccentBrush"] = new SolidColorBrush(Color.FromArgb(255, 27, 161, 226));
        }

        public static Application Current { get; private set; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    public static class MessageBox
    {
        /// <summary>The user's answer to every box shown from now on.</summary>
        public static MessageBoxResult Answer = MessageBoxResult.OK;

        public static MessageBoxResult Show(string text)
        {
            return Show(text, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string text, string caption, MessageBoxButton button)
        {
            WindowsPhone.Recorded.Add("MessageBox", text);
            return button == MessageBoxButton.OK ? MessageBoxResult.OK : Answer;
        }
    }
}
