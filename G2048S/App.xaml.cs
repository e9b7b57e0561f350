using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using G2048S.Class;

namespace G2048S
{
/// <summary>
    /// Предоставляет доступ к глобальным свойствам приложения по умолчанию.
    /// </summary>
    
    public partial class App : Application
    {
        /// <summary>
        /// Постоянный объект, который предоставляет доступ к настройкам приложения
        /// </summary>
        public static AppRegistry Registry { get; set; }

        /// <summary>
        /// Постоянная переменная для игрового процесса
        /// </summary>
        public static AppGame Game { get; set; }

        /// <summary>
        /// Статический конструктор <see cref="App"/>.
        /// Создается для первого использования.
        /// </summary>
        static App()
        {
            // Created on first use of App, so the settings-backed registry exists before the
            // instance constructor reads DarkTheme.
            Registry = new AppRegistry();
        }

        /// <summary>
        /// Предоставляет легкий доступ к корневому кадру приложения Phone.
        /// </summary>
        /// <returns>Корневой кадр приложения Phone.</returns>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// Конструктор объекта <see cref="App"/> класса.
        /// </summary>
        public App()
        {
            // Глобальный обработчик для неперехваченных исключений. 
            UnhandledException += Application_UnhandledException;

            // Инициализация телефонного приложения
            InitializeComponent();

            // Стандартная инициализация Silverlight
            InitializePhoneApplication();

            // Показатели текущего кадра при отладке
            if (Debugger.IsAttached)
            {
                // Only under the debugger: the frame-rate counter shows and the screen is kept
                // from locking during a session.
                Application.Current.Host.Settings.EnableFrameRateCounter = true;
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }

            // Инициализация тёмной темы
            if (Registry.DarkTheme)
            {
                // Runs after InitializeComponent, so the theme brushes loaded from resources exist
                // before their colours are changed.
                AppTheme.SetDark();
            }
        }

        /// <summary>
        /// Код для запуска приложения пишется здесь.
        /// </summary>
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
            // Load returns null when no saved game exists or reading fails; Game stays null in
            // that case.
            Game = AppGame.Load();
        }

        /// <summary>
        /// Код для запуска приложения, помещаемый на передний план пишется здесь.
        /// </summary>
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
            // When the instance was preserved in memory, Game still holds the live state, so it is
            // reloaded only after tombstoning.
            if (!e.IsApplicationInstancePreserved)
                Game = AppGame.Load();
        }

        /// <summary>
        /// Код для запуска приложения, отправленный на задний план пишется здесь.
        /// </summary>
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
            // Saving a null Game deletes the save file instead of writing one.
            AppGame.Save(Game);
        }

        /// <summary>
        /// Код для закрытия приложения пишется здесь.
        /// </summary>
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
            AppGame.Save(Game);
        }

        /// <summary>
        /// Код для выполнения при сбое навигации пишется здесь.
        /// </summary>
        private void RootFrame_NavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // Переход приложения к отладчику при сбое навигации
                Debugger.Break();
            }
        }

        /// <summary>
        /// Глобальный обработчик для неперехваченных исключений. 
        /// </summary>
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // Переход к отладчику при возникновении неперехваченного исключения
                Debugger.Break();
            }
        }

        #region Стандартная инициализация телефонного приложения

        /// <summary>
        /// Guards against InitializePhoneApplication running twice and attaching the Navigated
        /// handlers again.
        /// </summary>
        private bool phoneApplicationInitialized = false;

        /// <summary>
        /// Задает фрейм для приложения, чтобы можно было перемещаться по страницам.
        /// </summary>
        private void InitializePhoneApplication()
        {
            if (phoneApplicationInitialized)
                return;
            
            // Создает корневой фрейм, не устанавливая его содержимое
            RootFrame = new PhoneApplicationFrame();
            // Unsubscribes itself after the first navigation, so RootVisual is assigned only once.
            RootFrame.Navigated += CompleteInitializePhoneApplication;
            RootFrame.Navigated += CheckAppExit;
            
            // запускает метод, отвечающий за сбои навигации
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;

            // Защита от повторной инициализации
            phoneApplicationInitialized = true;
        }

        /// <summary>
        /// Выполняет дополнительную инициализацию фрейма и определяет, следует ли устанавливать
        /// корневое визуальное средство приложения
        /// </summary>
        private void CompleteInitializePhoneApplication(object sender, NavigationEventArgs e)
        {
            // задаёт корневой фрейм в качестве корневого визуального элемента приложения
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        private void CheckAppExit(object sender, NavigationEventArgs e)
        {
            // This URI is reported when navigation leaves the app, so the best score is pushed to
            // the start tile on exit.
            if (e.Uri.OriginalString == @"app://external/")
            {
                // Tile update failures are swallowed so leaving the app never raises from here.
                try
                {
                    StatItem stat = Registry.Top1;
                    TileAgent.UpdateScoreOnTile(stat.Score, stat.Tile);
                }
                catch { }
            }
        }

        #endregion
    }
}
