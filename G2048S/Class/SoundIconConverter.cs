using System;
using System.Windows.Data;
using System.IO.IsolatedStorage;

namespace G2048S.Class
{
    /// <summary>
    /// Конвертирует bool в символ из шрифта Segoe WP
    /// </summary>
    public sealed class SoundIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A non-null value that is not a bool makes the cast throw InvalidCastException.
            return value == null ? '\uE246' : ((bool)value ? '\uE247' : '\uE246');
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
