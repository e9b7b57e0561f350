/*
 * Displays an integer as text on a colored panel, with a separate integer that picks the panel's
 * colors and a string title. Each of the three dependency properties has a change callback that
 * sends the new value back through the CLR setter. That way the side effects (repainting from
 * Tile, rewriting Content from Value) run whether the value comes from code, a binding or a style.
 * UpdateStyle picks colors by exact match against a fixed table, and only the Value setter ever
 * writes the displayed text.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TileControlS
{
    public class Board : ContentControl
    {
        /// <summary>
        /// Backs Tile, whose value selects the brushes but never the displayed text.
        /// </summary>
        public static readonly DependencyProperty TileProperty;
        public static readonly DependencyProperty TitleProperty;
        public static readonly DependencyProperty ValueProperty;

        /// <summary>
        /// Runs once per type before any instance exists, so the fields are set before the
        /// constructors and accessors read them.
        /// </summary>
        static Board()
        {
            TileProperty = DependencyProperty.Register(
                "Tile", typeof (int), typeof (Board),
                new PropertyMetadata(TilePropertyChanged));

            TitleProperty = DependencyProperty.Register(
                "Title", typeof (string), typeof (Board),
                new PropertyMetadata(TitlePropertyChanged));

            ValueProperty = DependencyProperty.Register(
                "Value", typeof (int), typeof (Board),
                new PropertyMetadata(ValuePropertyChanged));
        }

        /// <summary>
        /// Fires only when the stored value actually changes. The setter then reapplies the same
        /// value, so SetValue sees no change and does not re-enter, while UpdateStyle still
        /// repaints.
        /// </summary>
        private static void TilePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var board = (Board) d;
            board.Tile = (int) e.NewValue;
        }

        private static void TitlePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var board = (Board) d;
            board.Title = (string) e.NewValue;
        }

        private static void ValuePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var board = (Board) d;
            board.Value = (int) e.NewValue;
        }

        /// <summary>
        /// Tile starts at 0, which equals the int default, so no change callback fires. The
        /// setter's direct UpdateStyle(0) call is what paints the initial dark-text colors. Value =
        /// 0 makes the displayed text "0".
        /// </summary>
        public Board()
        {
            DefaultStyleKey = typeof (Board);
            Tile = 0;
            Value = 0;
            Title = "";
        }

        public int Tile
        {
            get { return (int) GetValue(TileProperty); }
            set
            {
                SetValue(TileProperty, value);
                UpdateStyle(value);
            }
        }

        public string Title
        {
            get { return (string) GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public int Value
        {
            get { return (int) GetValue(ValueProperty); }
            set
            {
                SetValue(ValueProperty, value);
                // Keeps the displayed text in step with Value; for example, Value = 128 shows
                // "128".
                Content = value.ToString();
            }
        }

        /// <summary>
        /// Hides ContentControl.Content so outside code can read the text but not write it. The
        /// getter yields null if the base content holds something other than a string.
        /// </summary>
        public new string Content
        {
            get { return base.Content as string; }
            private set { base.Content = value; }
        }

        /// <summary>
        /// Foreground depends only on whether n is below 8, and background on an exact match. For
        /// example, n = 16 gets the light foreground and the case-16 background, while n = 3, 8192
        /// or any negative value gets the default background.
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
                // 0 and 2 share the same background.
                case 0:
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
        }
    }
}
