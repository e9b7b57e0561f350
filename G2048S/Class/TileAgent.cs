/*
 * Redraws the app's pinned tiles to show a score and the largest tile value, but only when the OS
 * version is at least TargetedVersion. The FlipTileData type and the ShellTile Update method are
 * looked up by name at run time rather than referenced directly. For each active tile, a data
 * object is created and its text properties are cleared. Two JPEG back images, normal and wide,
 * are rendered into isolated storage under /Shared/ShellContent and assigned as the tile's back
 * backgrounds before Update is invoked.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.IO.IsolatedStorage;
using G2048S.Resources;

namespace G2048S.Class
{
    public class TileAgent
    {
        static System.Version TargetedVersion = new System.Version(7, 10, 8858); 
        public static bool IsTargetedVersion
        {
            get
            {
                // Version comparison is component by component, so this version or any later one
                // passes.
                return Environment.OSVersion.Version >= TargetedVersion;
            }

        }

        /// <summary>
        /// Обновляет плитку приложения
        /// </summary>
        /// <param name="score">Очки</param>
        /// <param name="tile">Таил</param>
        public static void UpdateScoreOnTile(int score, int tile)
        {
            if (IsTargetedVersion)
            {
                // Both types are resolved by assembly-qualified name, inside the version check.
                Type FlipTileData = Type.GetType("Microsoft.Phone.Shell.FlipTileData, Microsoft.Phone");
                Type ShellTile = Type.GetType("Microsoft.Phone.Shell.ShellTile, Microsoft.Phone");
                object tiledata;
                // Both images are rendered again on every iteration into the same two files, so
                // all pinned tiles end up pointing at identical pictures.
                foreach (var atile in Microsoft.Phone.Shell.ShellTile.ActiveTiles)
                {
                    tiledata = FlipTileData.GetConstructor(Type.EmptyTypes).Invoke(null);
                    // Empty strings clear the tile's front and back text, leaving only the
                    // rendered images.
                    SetProperty(tiledata, "Title", "");
                    SetProperty(tiledata, "BackTitle", "");
                    SetProperty(tiledata, "BackContent", "");
                    SetProperty(tiledata, "WideBackContent", "");
                    RenderImage(score, tile, false);
                    RenderImage(score, tile, true);
                    // The images must already be saved at these isostore paths before Update,
                    // because the shell reads them from the shared ShellContent folder.
                    SetProperty(tiledata, "BackBackgroundImage", new Uri("isostore:/Shared/ShellContent/BackBackgroundImage.jpg", UriKind.Absolute));
                    SetProperty(tiledata, "WideBackBackgroundImage", new Uri("isostore:/Shared/ShellContent/WideBackBackgroundImage.jpg", UriKind.Absolute));
                    // Update is invoked on each ShellTile through reflection with the prepared
                    // data object.
                    ShellTile.GetMethod("Update").Invoke(atile, new object[] { tiledata });
                }
            }
        }

        private static void SetProperty(object instance, string name, object value)
        {
            // Sets a property by name through its public setter, which lets the code fill a data
            // object it only knows as object.
            var setMethod = instance.GetType().GetProperty(name).GetSetMethod();
            setMethod.Invoke(instance, new object[] { value });
        }

        private static void RenderImage(int score, int tile, bool wide)
        {
            // The wide image is 691x336 pixels and the normal one is 336x336.
            int width = wide ? 691 : 336;
            int height = 336;
            var result = new WriteableBitmap(width, height);

            string ImageName = wide ? "WideBackBackgroundImage" : "BackBackgroundImage";
            var back = new SolidColorBrush(Color.FromArgb(255, 250, 248, 239));
            var front = new SolidColorBrush(Color.FromArgb(255, 71, 64, 58));

            // This canvas only paints the background colour and is drawn first, beneath the text.
            var emptyCanvas = new Canvas
            {
                Height = result.PixelHeight,
                Width = result.PixelWidth,
                Background = back
            };

            var ele = new StackPanel() { Width = result.PixelWidth, Height = result.PixelHeight };
            var label = new TextBlock { Text = AppResources.AppShellScore, Foreground = front, FontSize = 36, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(24, 24, 24, 0) };
            var number = new TextBlock { Text = score.ToString(), Foreground = front, FontSize = 45, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(24, 4, 24, 0) };

            var label1 = new TextBlock { Text = AppResources.AppShellTile, Foreground = front, FontSize = 36, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(24, 24, 24, 0) };
            var number1 = new TextBlock { Text = tile.ToString(), Foreground = front, FontSize = 45, FontWeight = FontWeights.Bold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(24, 4, 24, 0) };

            ele.Children.Add(label);
            ele.Children.Add(number);
            ele.Children.Add(label1);
            ele.Children.Add(number1);

            // The panel is not in the visual tree, so it is measured and arranged by hand; without
            // this, Render would draw unlaid-out text.
            ele.Measure(new Size(width, height));
            ele.Arrange(new Rect(0, 0, width, height));
            ele.UpdateLayout();

            // The panel is drawn over the background, and Invalidate then applies both renders to
            // the pixel buffer.
            result.Render(emptyCanvas, null);
            result.Render(ele, null);
            result.Invalidate();

            // FileMode.Create overwrites the previous image. SaveJpeg writes at full size with
            // quality 100.
            using (var pictureStore = IsolatedStorageFile.GetUserStoreForApplication())
            using (var file = new IsolatedStorageFileStream("/Shared/ShellContent/" + ImageName + ".jpg", FileMode.Create, pictureStore))
            {
                result.SaveJpeg(file, result.PixelWidth, result.PixelHeight, 0, 100);
            }

        }

    }
}
