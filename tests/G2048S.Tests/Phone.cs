using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using G2048S;
using G2048S.Class;
using Microsoft.Phone.Shell;
using PhoneHost;
using TileControlS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace G2048S.Tests
{
    /// <summary>
    /// The app, started once as the host starts it, with dark theme stored and no saved game;
    /// tests drive it with the host's commands.
    /// </summary>
    static class Phone
    {
        public static readonly string StartScreen;
        public static readonly Color StartBackground;

        static Phone()
        {
            IsolatedStorageFile.GetUserStoreForApplication().Remove();
            IsolatedStorageSettings.ApplicationSettings["DarkTheme"] = true;
            Program.Start();
            StartScreen = Program.Screen();
            StartBackground = Brush("GameBackgroundBrush");
        }

        /// <summary>
        /// Makes sure the app has started.
        /// </summary>
        public static void Start() { }

        public static Color Brush(string key)
        {
            return ((SolidColorBrush)Application.Current.Resources[key]).Color;
        }

        /// <summary>
        /// Runs host commands, one a line, answering message boxes with input; returns what was
        /// printed and the screen.
        /// </summary>
        public static string Do(string commands, string input = "")
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Console.SetIn(new StringReader(input));
            foreach (string line in commands.Split('\n'))
                Program.Run(line);
            return output + Program.Screen();
        }

        /// <summary>
        /// The element of that name on the page shown.
        /// </summary>
        public static T Named<T>(string name)
        {
            return (T)((FrameworkElement)Program.App.RootFrame.Content).FindName(name);
        }

        public static string Menu()
        {
            Program.App.RootFrame.Navigate(new Uri("/MenuPage.xaml", UriKind.Relative));
            return Program.Screen();
        }

        /// <summary>
        /// Writes game.save in AppGame.Save's format from rows such as "2 2 4 0|0 0 0 0|...",
        /// launches the app on it and continues the game from the menu.
        /// </summary>
        public static string Play(string rows, int score = 0, int state = 0, bool checkWin = true, bool needTile = false)
        {
            WriteSave(rows, score, state, checkWin, needTile);
            PhoneApplicationService.Current.Launch();
            Menu();
            return Do("tap MenuB1");
        }

        public static void WriteSave(string rows, int score = 0, int state = 0, bool checkWin = true, bool needTile = false)
        {
            int[][] cells = rows.Split('|').Select(r => r.Split(' ').Select(int.Parse).ToArray()).ToArray();
            var store = IsolatedStorageFile.GetUserStoreForApplication();
            using (var writer = new BinaryWriter(new IsolatedStorageFileStream("game.save", FileMode.Create, store)))
            {
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                        writer.Write(cells[j][i]);
                writer.Write(score);
                writer.Write(42);
                writer.Write(state);
                writer.Write(checkWin);
                writer.Write(needTile);
            }
        }

        /// <summary>
        /// The field as the canvas shows it, in the rows format.
        /// </summary>
        public static string Field(AppGame game)
        {
            var cells = new int[4, 4];
            foreach (Tile tile in game.View.Children)
                cells[FieldHelper.GetIndex((int)Canvas.GetTop(tile)), FieldHelper.GetIndex((int)Canvas.GetLeft(tile))] = tile.Value;
            return string.Join("|", Enumerable.Range(0, 4).Select(j => string.Join(" ", Enumerable.Range(0, 4).Select(i => cells[j, i]))));
        }

        /// <summary>
        /// The field is the expected one plus one new 2 or 4 on a cell it left empty.
        /// </summary>
        public static void AssertMoved(string expected, AppGame game)
        {
            string[] want = expected.Replace('|', ' ').Split(' '), have = Field(game).Replace('|', ' ').Split(' ');
            var changed = Enumerable.Range(0, 16).Where(k => want[k] != have[k]).ToList();
            Assert.Single(changed);
            Assert.Equal("0", want[changed[0]]);
            Assert.Contains(have[changed[0]], new[] { "2", "4" });
        }
    }
}
