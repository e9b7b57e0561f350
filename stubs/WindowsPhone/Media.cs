// Stand-in for the Windows Phone platform: colours, brushes and transforms as plain values, and the
// bitmap of the renderer, which is not rebuilt: Render draws nothing.
using System.IO;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A, R, G, B;

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }

        public override string ToString()
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", A, R, G, B);
        }
    }

    public class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush() { }

        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class Transform : DependencyObject { }

    public class ScaleTransform : Transform
    {
        public ScaleTransform()
        {
            ScaleX = 1;
            ScaleY = 1;
        }

        public double CenterX { get; set; }
        public double CenterY { get; set; }
        public double ScaleX { get; set; }
        public double ScaleY { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class WriteableBitmap
    {
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            Pixels = new int[pixelWidth * pixelHeight];
        }

        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }
        public int[] Pixels { get; private set; }

        public void Render(UIElement element, Transform transform) { }
        public void Invalidate() { }
    }

    public static class Extensions
    {
        /// <summary>
        /// The JPEG encoder belongs to the renderer: the blank pixel buffer is written as it is.
        /// </summary>
        public static void SaveJpeg(this WriteableBitmap bitmap, Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            var writer = new BinaryWriter(targetStream);
            foreach (int pixel in bitmap.Pixels)
                writer.Write(pixel);
            writer.Flush();
        }
    }
}

namespace System.Windows.Ink
{
    /// <summary>
    /// Placeholder: the project names this namespace and uses nothing in it.
    /// </summary>
    internal class Stroke { }
}

namespace System.Windows.Media.Effects
{
    /// <summary>
    /// Placeholder: the project names this namespace and uses nothing in it.
    /// </summary>
    internal class Effect { }
}
