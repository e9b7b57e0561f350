/*
 * Runs the main menu, with App.Registry as its data context. On each navigation to the page,
 * MenuB1 is shown only while an App.Game exists. Menu buttons are routed by their numeric Tag. The
 * theme and sound switches flip settings in App.Registry, and the theme is applied at once through
 * AppTheme. Every handler plays the tap sound.
 */
using G2048S.Class;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace G2048S
{
    public partial class MenuPage : PhoneApplicationPage
    {
        public MenuPage()
        {
            InitializeComponent();

            DataContext = App.Registry;
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
        
            // App.Game becomes null when a lost game is left with Back on GamePage, so the button
            // is hidden after that.
            MenuB1.Visibility = (App.Game == null) ? Visibility.Collapsed : Visibility.Visible;

            LoadAnimation.Begin();
        }

        /// <summary>
        /// обработка нажатия кнопок меню
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnMbClick(object sender, RoutedEventArgs e)
        {
            AppSound.Play(Sounds.Tap);

            try
            {
                // The Tag must parse as a 16-bit integer. A non-Button sender or an unparsable Tag
                // throws, and the empty catch ignores the click. Values outside 1 to 4 match no
                // case and do nothing.
                short no = Int16.Parse((sender as Button).Tag.ToString());

                switch (no)
                {
                    // Tag 1 reopens the existing App.Game. Tag 2 replaces it with a fresh AppGame
                    // before opening the same page.
                    case 1: 
                        NavigationService.Navigate(new Uri("/GamePage.xaml", UriKind.Relative));
                        break;
                    case 2: 
                        App.Game = new AppGame(false);
                        NavigationService.Navigate(new Uri("/GamePage.xaml", UriKind.Relative));
                        break;
                    case 3: 
                        NavigationService.Navigate(new Uri("/StatPage.xaml", UriKind.Relative));
                        break;
                    case 4: 
                        NavigationService.Navigate(new Uri("/AboutPage.xaml", UriKind.Relative));
                        break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// переключатели настроек, реакци99 на нажат99е99
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnThemeTap(object sender, GestureEventArgs e)
        {
            AppSound.Play(Sounds.Tap);

            // The flag is flipped first, and the theme then applied follows its new value.
            App.Registry.DarkTheme = !App.Registry.DarkTheme;

            if (App.Registry.DarkTheme)
            {
                AppTheme.SetDark();
            }
            else
            {
                AppTheme.SetLight();
            }
        }

        private void OnSoundTap(object sender, GestureEventArgs e)
        {
            // The setting is flipped before the tap sound is played.
            App.Registry.Sound = !App.Registry.Sound;
            AppSound.Play(Sounds.Tap);
        }

        private void OnHelpTap(object sender, GestureEventArgs e)
        {
            AppSound.Play(Sounds.Tap);
            NavigationService.Navigate(new Uri("/HelpPage.xaml", UriKind.Relative));
        }
    }
}
