using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace G2048S.Class
{
    /// <summary>
    /// Класс для установки собственной темы
    /// </summary>
    public static class AppTheme
    {
        /// <summary>
        /// Устанавливает светлую тему
        /// </summary>
        public static void SetLight()
        {
            (Application.Current.Resources["GameBackgroundBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 250, 248, 239);
            (Application.Current.Resources["GameForegroundBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 119, 110, 101);
            (Application.Current.Resources["GameBackgroundButtonBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 119, 110, 101); 
            (Application.Current.Resources["GamePressedButtonBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 71, 64, 58);
            (Application.Current.Resources["GameForegroundButtonBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 255, 255, 255);
            (Application.Current.Resources["GameLightBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 215, 211, 195);
            (Application.Current.Resources["GameDarkBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 71, 64, 58);
            (Application.Current.Resources["GameBlockBrush"] as SolidColorBrush).Color = Color.FromArgb(53, 215, 211, 195);
        } 

        /// <summary>
        /// Устанавливает темную тему
        /// </summary>
        public static void SetDark()
        {
            (Application.Current.Resources["GameBackgroundBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 0, 0, 0);
            (Application.Current.Resources["GameForegroundBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 225, 225, 225);
            (Application.Current.Resources["GameBackgroundButtonBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 50, 50, 50);
            (Application.Current.Resources["GamePressedButtonBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 30, 30, 30);
            (Application.Current.Resources["GameForegroundButtonBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 255, 255, 255);
            (Application.Current.Resources["GameLightBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 190, 190, 190);
            (Application.Current.Resources["GameDarkBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 255, 255, 255);
            (Application.Current.Resources["GameBlockBrush"] as SolidColorBrush).Color = Color.FromArgb(255, 40, 40, 40);
        }
    }
}
