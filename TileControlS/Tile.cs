/*
 * Draws a numbered square whose text, colors, font size and text margin all come from its integer
 * Value, and whose size comes from Scale. Unlike Board, its dependency properties have no change
 * callbacks, so only the CLR Value setter updates Content and styling. A value written straight
 * through SetValue changes the stored number alone. Scale is a plain field that fixes Width and
 * Height, and the second constructor also sets Canvas attached positions.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TileControlS
{
    public class Tile : ContentControl
    {
        /// <summary>
        /// Registered with null metadata, so changes made without the CLR setter trigger no side
        /// effects.
        /// </summary>
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty TextMarginProperty;
        /// <summary>
        /// A plain field, not a dependency property; only the Scale setter writes it.
        /// </summary>
        private int _scale;

        static Tile()
        {
            ValueProperty = DependencyProperty.Register(
                "Value", typeof (int), typeof (Tile), null);

            TextMarginProperty = DependencyProperty.Register(
                "TextMargin", typeof (Thickness), typeof (Tile), null);
        }

        /// <summary>
        /// Yields a 94 by 94 tile showing "2" on the case-2 background.
        /// </summary>
        public Tile()
        {
            DefaultStyleKey = typeof (Tile);
            Scale = 4;
            Value = 2;
        }

        /// <summary>
        /// x and y become Canvas.Left and Canvas.Top, which position the tile only when its parent
        /// is a Canvas. scale defaults to 4, which gives the 94-pixel size.
        /// </summary>
        public Tile(int n, int x, int y, int scale = 4)
        {
            DefaultStyleKey = typeof (Tile);
            Scale = scale;
            Value = n;
            Canvas.SetLeft(this, x);
            Canvas.SetTop(this, y);
        }

        public int Value
        {
            get { return (int) GetValue(ValueProperty); }
            set
            {
                SetValue(ValueProperty, value);
                Content = value.ToString();
                // Content is written before UpdateStyle, but the style pass reads only n, so
                // neither step depends on the other.
                UpdateStyle(value);
            }
        }

        /// <summary>
        /// Read-only from outside; only UpdateStyle assigns it, based on the size of Value.
        /// </summary>
        public Thickness TextMargin
        {
            get { return (Thickness) GetValue(TextMarginProperty); }
            private set { SetValue(TextMarginProperty, value); }
        }

        public int Scale
        {
            get { return _scale; }
            // Only 5 is special: Scale = 5 gives a 72 by 72 tile, and any other value, including 4
            // or 0, gives 94 by 94.
            set
            {
                _scale = value;
                if (value == 5)
                {
                    base.Height = 72;
                    base.Width = 72;
                }
                else
                {
                    base.Height = 94;
                    base.Width = 94;
                }
            }
        }

        public new string Content
        {
            get { return base.Content as string; }
            private set { base.Content = value; }
        }

        /// <summary>
        /// Height and Width hide the base properties behind getters only, so code holding a Tile
        /// reference resizes it through Scale; internally the base setters are still used.
        /// </summary>
        public new double Height
        {
            get { return base.Height; }
        }

        public new double Width
        {
            get { return base.Width; }
        }

        /// <summary>
        /// Value 0 gets a fully transparent background (alpha 0) instead of a color, and 24 has its
        /// own entry. Any value not in the switch falls to the default background.
        /// </summary>
        private void UpdateStyle(int n)
        {
            if (n < 8)
            {
                Foreground = new SolidColorBrush(Color.FromArgb(255, 71, 64, 58));
            }
            else
            {
                Foreground = new SolidColorBrush(Color.FromArgb(255, 249, 246, 242));
            }
            switch (n)
            {
                case 0:
                    Background = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                    break;
                case 2:
                    Background = new SolidColorBrush(Color.FromArgb(255, 238, 228, 218));
                    break;
                case 4:
                    Background = new SolidColorBrush(Color.FromArgb(255, 237, 224, 200));
                    break;
                case 8:
                    Background = new SolidColorBrush(Color.FromArgb(255, 242, 177, 121));
                    break;
                case 16:
                    Background = new SolidColorBrush(Color.FromArgb(255, 245, 149, 99));
                    break;
                case 24:
                    Background = new SolidColorBrush(Color.FromArgb(255, 170, 30, 00));
                    break;
                case 32:
                    Background = new SolidColorBrush(Color.FromArgb(255, 246, 124, 95));
                    break;
                case 64:
                    Background = new SolidColorBrush(Color.FromArgb(255, 246, 94, 59));
                    break;
                case 128:
                    Background = new SolidColorBrush(Color.FromArgb(255, 237, 207, 114));
                    break;
                case 256:
                    Background = new SolidColorBrush(Color.FromArgb(255, 227, 200, 83));
                    break;
                case 512:
                    Background = new SolidColorBrush(Color.FromArgb(255, 240, 190, 56));
                    break;
                case 1024:
                    Background = new SolidColorBrush(Color.FromArgb(255, 255, 175, 00));
                    break;
                case 2048:
                    Background = new SolidColorBrush(Color.FromArgb(255, 255, 140, 00));
                    break;
                case 4096:
                    Background = new SolidColorBrush(Color.FromArgb(255, 244, 117, 23));
                    break;
                default:
                    Background = new SolidColorBrush(Color.FromArgb(255, 204, 51, 0));
                    break;
            }
            // Set TextMargin
            if (n < 100)
            {
                // Font size and top margin shrink as the digit count grows, so longer numbers
                // still fit. For example, 64 gets 45 and -7, 512 gets 35 and -6, 2048 gets 25 and
                // -5, and 16384 gets 20 and -4. Negative values land in this first tier.
                FontSize = 45;
                TextMargin = new Thickness(2, -7, 2, 0);
            }
            else if (n < 1000)
            {
                FontSize = 35;
                TextMargin = new Thickness(2, -6, 2, 0);
            }
            else if (n < 10000)
            {
                FontSize = 25;
                TextMargin = new Thickness(2, -5, 2, 0);
            }
            else
            {
                FontSize = 20;
                TextMargin = new Thickness(2, -4, 2, 0);
            }
        }
    }
}
