/*
 * Shows the about page and its actions. On each navigation it checks the store license for the
 * "RemoveAds" product, hides the AboutB3 button when that license is active, and starts
 * LoadAnimation. Each click handler plays the tap sound first, except the purchase handler. The
 * handlers then open a feedback e-mail, open the store review screen, or start an in-app purchase.
 */
using System;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using G2048S.Resources;
using G2048S.Class;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using Windows.ApplicationModel.Store;

namespace G2048S
{
    /// <summary>
    /// О приложении
    /// </summary>
    public partial class AboutPage : PhoneApplicationPage
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        public AboutPage()
        {
            InitializeComponent();
        }

        
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);

            LicenseInformation licence = CurrentApp.LicenseInformation;
            // Once the RemoveAds license is active, the button that offers it is collapsed and no
            // longer shown.
            if (licence.ProductLicenses["RemoveAds"].IsActive)
                AboutB3.Visibility = System.Windows.Visibility.Collapsed;
            LoadAnimation.Begin();
        }

        /// <summary>
        /// Письмо по электроной почте
        /// </summary>
        private void OnFeedbackClick(object sender, RoutedEventArgs e)
        {
            AppSound.Play(Sounds.Tap);
            // Only the text after the first colon of AboutVersion becomes the subject suffix. For
            // example, "Version: 1.2" gives "1.2". With no colon, the whole trimmed string is
            // used.
            string[] version = AppResources.AboutVersion.Split(':');
            string str = (version.Length > 1) ? version[1].Trim() : version[0].Trim();
            EmailComposeTask ect = new EmailComposeTask();
            ect.To = "feedback@mail.example";
            ect.Subject = "2048 - " + str;
            ect.Show();
        }

        private void OnRateClick(object sender, RoutedEventArgs e)
        {
            AppSound.Play(Sounds.Tap);
            MarketplaceReviewTask task = new MarketplaceReviewTask();
            task.Show();
        }

        private void OnRemoveAdsClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The returned operation is not awaited, so the empty catch only covers exceptions
                // thrown while the request is being started.
                CurrentApp.RequestProductPurchaseAsync("RemoveAds", false);
            }
            catch { }
        }
    }
}
