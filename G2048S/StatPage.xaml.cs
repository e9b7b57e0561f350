/*
 * Statistics page that binds its controls to the shared App.Registry object. LoadAnimation
 * restarts on every navigation. The clear button plays the tap sound, asks for OK/Cancel
 * confirmation, and clears the registry only when OK is chosen.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using G2048S.Class;
using G2048S.Resources;
using Microsoft.Phone.Shell;

namespace G2048S
{
    /// <summary>
    /// Статистика
    /// </summary>
    public partial class StatPage : PhoneApplicationPage
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        public StatPage()
        {
            InitializeComponent();            
            // The XAML bindings read from App.Registry, the same object that OnClearClick clears.
            this.DataContext = App.Registry;
           
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            base.OnNavigatedTo(e);
            LoadAnimation.Begin();            
        }

        /// <summary>
        /// Удаление статистики
        /// </summary>
        private void OnClearClick(object sender, RoutedEventArgs e)
        {
            AppSound.Play(Sounds.Tap);
            MessageBoxResult button = MessageBox.Show(AppResources.StatClearMess, AppResources.AppWarningTitle, MessageBoxButton.OKCancel);
            // Cancel or closing the dialog leaves the statistics untouched.
            if (button == MessageBoxResult.OK)
                App.Registry.Clear();
        }

       
    }
}
