/*
 * Hosts the running game. Each time the page is navigated to, it adds the shared App.Game view to
 * xField, binds the score and best displays, and registers EndGame as the game's end callback.
 * Leaving the page detaches the view again. Swipes become Route values for App.Game.Swipe, and the
 * end screen handles replay, continuing after a win, and sharing. Ads are set up once, in the
 * constructor.
 */
using G2048S;
using G2048S.Resources;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using G2048S.Class;
using Windows.ApplicationModel.Store;
using Microsoft.Phone.Controls;

namespace G2048S
{
    public partial class GamePage : PhoneApplicationPage
    {
        public GamePage()
        {
            InitializeComponent();

            InitializeAds();
        }

        #region Game

        /// <summary>
        /// инициал99ия
        /// </summary>
        private void InitializeGame()
        {
            // The same View element is added on every navigation, so DisposeGame must clear xField
            // first, because an element can have only one parent.
            xField.Children.Add(App.Game.View);

            xScore.DataContext = App.Game;
            xBest.DataContext = App.Registry;

            // The callback is attached to the current App.Game only, so a replacement game, as in
            // ReplayClick, needs this method run again.
            App.Game.EndGame = EndGame;
        }

        /// <summary>
        /// инициалзация подкл99чени99 р99кламы
        /// </summary>
        private void InitializeAds()
        {
            LicenseInformation appLicenseInformation = CurrentApp.LicenseInformation;

            // The banner is created only while the RemoveAds product license is inactive. With the
            // license active, xAdsBlock stays empty.
            if (appLicenseInformation.ProductLicenses["RemoveAds"].IsActive == false)
            {
                var adView = new GoogleAds.AdView
                {
                    Format = GoogleAds.AdFormats.SmartBanner,
                    AdUnitID = "YOUR_AD_UNIT_ID",
                };
                var adRequest = new GoogleAds.AdRequest();
                xAdsBlock.Children.Add(adView);
                adView.LoadAd(adRequest);            
            }
        }

        /// <summary>
        /// освоб99д99е99 момя99
        /// </summary>
        private void DisposeGame()
        {
            xField.Children.Clear();
            DataContext = null;
        }

        /// <summary>
        /// завершение99 первого посещени99 и99гры
        /// </summary>
        private void EndGame()
        {
            // Any state other than Win, including Lose, gets the losing button label and text.
            if (App.Game.State == PlayState.Win)
            {
                XEndB1.Content = AppResources.EndButton1a;
                XEndInfo.Text = AppResources.EndTextWin;
            }
            else
            {
                XEndB1.Content = AppResources.EndButton1b;
                XEndInfo.Text = AppResources.EndTextLose;
            }

            XEndScreen.Visibility = Visibility.Visible;
            EndScreenAnimation.Begin();
        }

        /// <summary>
        /// запуск после30 перехода
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            InitializeGame();
            LoadAnimation.Begin();

            // A game that ended before the page was shown, won or lost, brings up the end screen
            // at once instead of waiting for the callback.
            if (App.Game.State != PlayState.Play)
            {
                EndGame();
            }

            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// запуск при уходе со страниц999
        /// </summary>
        /// <param name="e"></param>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            DisposeGame();
            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// обработка жест996
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnManipulationCompleted(object sender, ManipulationCompletedEventArgs e)
        {
            // Gestures are ignored while the content panel is less than half opaque.
            if (ContentPanel.Opacity < 0.5)
                return;

            var x = e.TotalManipulation.Translation.X;
            var y = e.TotalManipulation.Translation.Y;

            // A move under 20 units on both axes is not a swipe. For example, a translation of (5,
            // 12) is dropped, while (35, -10) goes on.
            if ((Math.Abs(x) < 20) && (Math.Abs(y) < 20))
                return;

            // The larger axis decides. (35, -10) is horizontal with positive X, so Right. (-10,
            // -40) is vertical with negative Y, so Up. Equal magnitudes fall to the vertical
            // branch.
            if (Math.Abs(x) > Math.Abs(y))
            {
                if (x > 0)
                    App.Game.Swipe(Route.Right);
                else
                    App.Game.Swipe(Route.Left);
            }
            else
            {
                if (y > 0)
                    App.Game.Swipe(Route.Down);
                else
                    App.Game.Swipe(Route.Up);
            }        
        }

        #endregion

        #region End of game

        /// <summary>
        /// новая игра по нажатию кнопки
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReplayClick(object sender, RoutedEventArgs e)
        {
            // Same half-opacity guard as the other end-screen buttons: taps while the panel is
            // mostly transparent are dropped.
            if (XEndScreenPanel.Opacity < 0.5)
                return;

            AppSound.Play(Sounds.Tap);

            // The new game must be stored before InitializeGame, which reads App.Game.
            // DisposeGame, in between, removes the old game's view from xField.
            App.Game = new AppGame(false);
            DisposeGame();
            InitializeGame();
            ReloadAnimation.Begin();
        }

        /// <summary>
        /// обработка кнопки БАК во врем99 отображен99 экрана ок99нч99н99
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Back behaves normally unless the game is lost.
            if (App.Game.State != PlayState.Lose)
            {
                return;
            }

            // After a loss, the first Back with the end screen hidden is cancelled and reopens
            // that screen. Back with it showing clears App.Game and navigates away, so MenuPage
            // then hides MenuB1.
            if (XEndScreen.Visibility == Visibility.Collapsed)
            {
                e.Cancel = true;
                EndGame();
            }
            else
            {
                App.Game = null;
            }
        }

        /// <summary>
        /// для99лнительные сообщен99 об окончан99 игры
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnExtraClick(object sender, RoutedEventArgs e)
        {
            if (XEndScreenPanel.Opacity < 0.5)
                return;

            AppSound.Play(Sounds.Tap);

            // Only a won game can be continued. In other states the click just runs
            // ReloadAnimation.
            if (App.Game.State == PlayState.Win)
            {
                App.Game.Continue();
            }

            ReloadAnimation.Begin();
        }

        /// <summary>
        /// поделитьс99 результатом по нажатию99
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnShareClick(object sender, RoutedEventArgs e)
        {
            if (XEndScreenPanel.Opacity < 0.5)
                return;

            AppSound.Play(Sounds.Tap);

            var share = new Microsoft.Phone.Tasks.ShareStatusTask();
            // Fills the {tile} and {score} placeholders of the share template with the game's
            // highest tile and its score.
            share.Status = AppResources.EndShareMessage
                .Replace("{tile}", App.Game.MaxTile.ToString())
                .Replace("{score}", App.Game.Score.ToString());
            share.Show();
        }

        #endregion
    }
}
