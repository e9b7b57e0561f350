using System.Windows.Media;
using TileControlS;
using Xunit;

namespace G2048S.Tests
{
    /// <summary>
    /// The look of TileControlS's tiles and boards by value.
    /// </summary>
    public class TileControlTests
    {
        const string Dark = "#FF47403A", Light = "#FFF9F6F2";

        [Theory]
        [InlineData(0, "#00000000", Dark, 45, -7)]
        [InlineData(4, "#FFEDE0C8", Dark, 45, -7)]
        [InlineData(8, "#FFF2B179", Light, 45, -7)]
        [InlineData(24, "#FFAA1E00", Light, 45, -7)]
        [InlineData(128, "#FFEDCF72", Light, 35, -6)]
        [InlineData(2048, "#FFFF8C00", Light, 25, -5)]
        [InlineData(16384, "#FFCC3300", Light, 20, -4)]
        public void Tile_ColoursFontAndMarginFollowValue(int value, string background, string foreground, double fontSize, double marginTop)
        {
            var tile = new Tile(value, 0, 0);
            Assert.Equal(value.ToString(), tile.Content);
            Assert.Equal(background, ((SolidColorBrush)tile.Background).Color.ToString());
            Assert.Equal(foreground, ((SolidColorBrush)tile.Foreground).Color.ToString());
            Assert.Equal(fontSize, tile.FontSize);
            Assert.Equal(marginTop, tile.TextMargin.Top);
        }

        [Fact]
        public void Tile_Scale5Is72PixelsAnyOther94()
        {
            Assert.Equal(72, new Tile(2, 0, 0, 5).Width);
            Assert.Equal(94, new Tile(2, 0, 0, 3).Height);
        }

        [Fact]
        public void Board_ContentFollowsBoundValueAndColoursFollowTile()
        {
            var board = new Board();
            Assert.Equal("#FFEEE4DA", ((SolidColorBrush)board.Background).Color.ToString());
            board.SetValue(Board.ValueProperty, 16);
            Assert.Equal("16", board.Content);
            board.SetValue(Board.TileProperty, 8);
            Assert.Equal("#FFF2B179", ((SolidColorBrush)board.Background).Color.ToString());
            Assert.Equal(Light, ((SolidColorBrush)board.Foreground).Color.ToString());
            board.Tile = 5000;
            Assert.Equal("#FFCC3300", ((SolidColorBrush)board.Background).Color.ToString());
        }
    }
}
