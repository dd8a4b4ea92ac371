// Stand-in for Silverlight's System.Windows.Media colours and brushes: plain values, nothing is drawn.
namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    public static class Colors
    {
        public static Color Transparent { get { return Color.FromArgb(0, 255, 255, 255); } }
    }

    public abstract class Brush { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }

        public SolidColorBrush(Color color) { Color = color; }

        public Color Color { get; set; }
    }
}

namespace System.Windows.Media
{
    public abstract class ImageSource { }

    public class Transform { }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
        public int PixelWidth { get; protected set; }
        public int PixelHeight { get; protected set; }
    }

    /// <summary>An image by address; a set stream is read through (nothing is decoded).</summary>
    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }

        public BitmapImage(Uri uriSource) { UriSource = uriSource; }

        public Uri UriSource { get; set; }

        public void SetSource(IO.Stream streamSource)
        {
            streamSource.CopyTo(IO.Stream.Null);
        }
    }

    /// <summary>A bitmap of pixels (ARGB ints); Render draws nothing, since a renderer is not rebuilt.</summary>
    public class WriteableBitmap : BitmapSource
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            Pixels = new int[pixelWidth * pixelHeight];
        }

        public int[] Pixels { get; private set; }

        public void Render(UIElement element, Transform transform) { }

        public void Invalidate() { }
    }
}
