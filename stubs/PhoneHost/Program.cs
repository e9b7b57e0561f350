// Stand-in for the phone itself: starts the app at the start page its manifest names, passes it the
// user's touches and keys read from standard input, one command a line, and prints the screen.
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using G2048S;
using Microsoft.Phone.Shell;

namespace PhoneHost
{
    public static class Program
    {
        public static App App { get; private set; }
        public static bool Closed { get; private set; }

        public static int Main(string[] args)
        {
            Start();
            Console.Write(Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0)
                    continue;
                Run(line);
                if (Closed)
                {
                    Console.WriteLine("app closed");
                    return 0;
                }
                Console.Write(Screen());
            }
            // End of input is the Start key.
            App.RootFrame.Deactivate();
            return 0;
        }

        /// <summary>
        /// Creates the app, raises Launching and navigates to the manifest's start page.
        /// </summary>
        public static void Start()
        {
            XDocument manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "WMAppManifest.xml"));
            string page = (string)manifest.Descendants().First(e => e.Name.LocalName == "DefaultTask").Attribute("NavigationPage");
            // The phone makes the live tile's folder in the store of every installed app.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                store.CreateDirectory("Shared/ShellContent");
            App = new App();
            PhoneApplicationService.Current.Closing += (sender, e) => Closed = true;
            PhoneApplicationService.Current.Launch();
            App.RootFrame.Navigate(new Uri("/" + page, UriKind.Relative));
        }

        /// <summary>
        /// tap NAME, swipe NAME DX DY, back, deactivate (the Start key), activate (back after tombstoning).
        /// </summary>
        public static void Run(string line)
        {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            UIElement element = words.Length > 1 ? ((FrameworkElement)App.RootFrame.Content).FindName(words[1]) as UIElement : null;
            if (words.Length > 1 && (element == null || !IsVisible(element)))
            {
                Console.WriteLine("no visible element " + words[1]);
                return;
            }
            switch (words[0])
            {
                case "tap":
                    if (element is Button)
                        ((Button)element).RaiseClick();
                    else
                        element.RaiseTap();
                    break;
                case "swipe":
                    element.RaiseManipulationCompleted(double.Parse(words[2]), double.Parse(words[3]));
                    break;
                case "back":
                    App.RootFrame.PressBack();
                    break;
                case "deactivate":
                    App.RootFrame.Deactivate();
                    break;
                case "activate":
                    App.RootFrame.Activate();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }

        static bool IsVisible(UIElement element)
        {
            for (; element != null; element = element.Parent)
                if (!Shown(element))
                    return false;
            return true;
        }

        static bool Shown(UIElement element)
        {
            return element.Visibility == Visibility.Visible && element.Opacity > 0;
        }

        /// <summary>
        /// The page's class, then each visible element that shows text, in tree order.
        /// </summary>
        public static string Screen()
        {
            var screen = new StringBuilder("--- " + App.RootFrame.Content.GetType().Name + " ---\n");
            Print((UIElement)App.RootFrame.Content, screen);
            return screen.ToString();
        }

        static void Print(UIElement element, StringBuilder screen)
        {
            if (!Shown(element))
                return;
            string text = element is TextBlock ? ((TextBlock)element).Text : element is ContentControl ? ((ContentControl)element).Content as string : null;
            if (!string.IsNullOrEmpty(text))
            {
                string name = ((FrameworkElement)element).Name;
                // Glyphs of the phone's symbol font are private-use characters: shown by their code.
                text = string.Concat(text.Select(c => c >= '\uE000' && c <= '\uF8FF' ? "\\u" + ((int)c).ToString("X4") : c.ToString()));
                screen.Append(string.IsNullOrEmpty(name) ? text : name + ": " + text);
                if (element.Parent is Canvas)
                    screen.Append(" at " + Canvas.GetLeft(element) + "," + Canvas.GetTop(element));
                screen.Append('\n');
            }
            foreach (UIElement child in element.LogicalChildren)
                Print(child, screen);
        }
    }
}
