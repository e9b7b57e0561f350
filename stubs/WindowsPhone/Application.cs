// Stand-in for the Windows Phone platform: the application, its pages and frame with the back stack,
// the lifetime events the host raises, and the message box, which asks on the console.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace System.Windows
{
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get; private set; }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get; private set; }
        public IList ApplicationLifetimeObjects { get; private set; }
        /// <summary>
        /// Nothing in this stub raises this event, so an exception thrown by app code propagates
        /// out to the host. On the phone, an unhandled exception raises UnhandledException first.
        /// </summary>
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.Load(component, resourceLocator);
        }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    public static class MessageBox
    {
        /// <summary>
        /// Prints caption and text and reads the answer, one line: "ok" is OK, anything else or no
        /// input is Cancel.
        /// </summary>
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Console.WriteLine(caption + ": " + messageBoxText);
            string answer = Console.ReadLine();
            // The button argument is ignored: even with MessageBoxButton.OK, any answer other than
            // "ok" gives Cancel. On the phone, a box with only an OK button returns OK when that
            // button is pressed.
            return answer != null && answer.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Interop
{
    public sealed class SilverlightHost
    {
        public SilverlightHost()
        {
            Settings = new Settings();
        }

        public Settings Settings { get; private set; }
    }

    public sealed class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
    }

    public class NavigationFailedEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);

    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public sealed class NavigationService
    {
        private readonly PhoneApplicationFrame frame;

        internal NavigationService(PhoneApplicationFrame frame)
        {
            this.frame = frame;
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }
}

namespace System.Windows.Controls
{
    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        protected virtual void OnNavigatedTo(NavigationEventArgs e) { }
        protected virtual void OnNavigatedFrom(NavigationEventArgs e) { }

        internal void NavigatedTo(NavigationEventArgs e) { OnNavigatedTo(e); }
        internal void NavigatedFrom(NavigationEventArgs e) { OnNavigatedFrom(e); }
    }
}

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected virtual void OnBackKeyPress(CancelEventArgs e)
        {
            if (BackKeyPress != null)
                BackKeyPress(this, e);
        }

        internal void PressBack(CancelEventArgs e) { OnBackKeyPress(e); }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        static readonly Uri External = new Uri("app://external/");
        readonly Stack<KeyValuePair<Uri, PhoneApplicationPage>> backStack = new Stack<KeyValuePair<Uri, PhoneApplicationPage>>();

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public Uri CurrentSource { get; private set; }

        PhoneApplicationPage Page { get { return Content as PhoneApplicationPage; } }

        /// <summary>
        /// Creates the x:Class of the XAML at that path in the application's assembly; the page
        /// left is kept on the back stack.
        /// </summary>
        public bool Navigate(Uri source)
        {
            // Navigation runs synchronously: OnNavigatedFrom, OnNavigatedTo and Navigated have all
            // run before this returns true. On the phone, Navigate only starts the navigation,
            // which completes later.
            var assembly = Application.Current.GetType().Assembly;
            string path = assembly.GetName().Name + ";component/" + source.OriginalString.TrimStart('/');
            string type = (string)Xaml.Read(new Uri(path, UriKind.Relative)).Attribute(Xaml.X + "Class");
            var page = (PhoneApplicationPage)Activator.CreateInstance(assembly.GetType(type, true));
            if (Page != null)
            {
                Page.NavigatedFrom(new NavigationEventArgs(source));
                backStack.Push(new KeyValuePair<Uri, PhoneApplicationPage>(CurrentSource, Page));
            }
            Show(source, page);
            return true;
        }

        void Show(Uri source, PhoneApplicationPage page)
        {
            Content = page;
            page.NavigationService = new NavigationService(this);
            CurrentSource = source;
            var e = new NavigationEventArgs(source);
            page.NavigatedTo(e);
            RaiseNavigated(e);
        }

        void RaiseNavigated(NavigationEventArgs e)
        {
            if (Navigated != null)
                Navigated(this, e);
        }

        /// <summary>
        /// The hardware Back key: the page may cancel it; else the frame goes back to the kept page,
        /// and from the first page the app is left and closes.
        /// </summary>
        public void PressBack()
        {
            var e = new CancelEventArgs();
            Page.PressBack(e);
            if (e.Cancel)
                return;
            if (backStack.Count == 0)
            {
                Leave();
                PhoneApplicationService.Current.Close();
                return;
            }
            KeyValuePair<Uri, PhoneApplicationPage> previous = backStack.Pop();
            Page.NavigatedFrom(new NavigationEventArgs(previous.Key));
            Show(previous.Key, previous.Value);
        }

        void Leave()
        {
            Page.NavigatedFrom(new NavigationEventArgs(External));
            RaiseNavigated(new NavigationEventArgs(External));
        }

        /// <summary>
        /// The Start key: the page is left and the app deactivated.
        /// </summary>
        public void Deactivate()
        {
            Leave();
            PhoneApplicationService.Current.Deactivate();
        }

        /// <summary>
        /// Back into the app after it was tombstoned: the page is shown again.
        /// </summary>
        public void Activate()
        {
            // The same App and page objects are reused, and the page simply gets OnNavigatedTo
            // again. On the phone, returning after tombstoning builds a new App and a new page
            // instance, so fields set before deactivation are gone.
            PhoneApplicationService.Current.Activate();
            Page.NavigatedTo(new NavigationEventArgs(CurrentSource));
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }

    public class ClosingEventArgs : EventArgs { }

    public class DeactivatedEventArgs : EventArgs { }

    public class ActivatedEventArgs : EventArgs
    {
        /// <summary>
        /// False: the stand-in activates only after tombstoning.
        /// </summary>
        public bool IsApplicationInstancePreserved { get; internal set; }
    }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        /// <summary>
        /// The host starts the app.
        /// </summary>
        public void Launch() { Raise(Launching, new LaunchingEventArgs()); }

        internal void Close() { Raise(Closing, new ClosingEventArgs()); }
        internal void Deactivate() { Raise(Deactivated, new DeactivatedEventArgs()); }
        internal void Activate() { Raise(Activated, new ActivatedEventArgs()); }

        void Raise<T>(EventHandler<T> handler, T e)
        {
            if (handler != null)
                handler(this, e);
        }
    }
}
