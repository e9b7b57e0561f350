using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TileControlS;

namespace G2048S.Class
{
    /// <summary>
    /// Статические методы для работы с полем.
    /// </summary>
    public static class FieldHelper
    {
        /// <summary>
        /// возвращает индекс ячейки поля из координаты
        /// </summary>
        public static int GetIndex(int coord)
        {
            // Cells are 110 px apart; for example coordinate 250 gives index 2, since integer
            // division truncates.
            return coord / 110;
        }

        /// <summary>
        /// Возвращает координату по индексу ячейки.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public static int GetCoord(int index)
        {
            return index * 110;
        }

        /// <summary>
        /// Возвращает все плитки из canvas, расположенные в ячейке.
        /// </summary>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <returns></returns>
        public static List<Tile> GetChilds(Canvas canvas, int i, int j)
        {
            List<Tile> list = new List<Tile>();
            foreach (UIElement element in canvas.Children)
            {
                Tile tile = element as Tile;
                // A tile counts as in the cell when it is within 30 px on both axes, which also
                // catches tiles still part-way through a move. Any child that is not a Tile
                // becomes null here.
                if ((Math.Abs(Canvas.GetLeft(tile) - GetCoord(i)) < 30) && (Math.Abs(Canvas.GetTop(tile) - GetCoord(j)) < 30))
                    list.Add(tile);
            }
            return list;
        }

        // One generator for every new tile, so tiles made within one clock tick still differ.
        private static readonly Random rnd = new Random();

        /// <summary>
        /// Возвращает случайную ячейку 2(90%) или 4(10%) из массива, или null
        /// Записывает значение в массив, если есть свободная ячейка
        /// </summary>
        public static Tile GetNewRandomTile(int[,] field)
        {
            try
            {
                int size = field.GetLength(0);
                List<int> list = new List<int>();
                for (int i = 0; i < size; ++i)
                    for (int j = 0; j < size; ++j)
                        if (field[i, j] == 0)
                            list.Add(i * 10 + j);
                if (list.Count == 0)
                    return null;
                // 90% of new tiles are 2 and 10% are 4.
                int val = (rnd.NextDouble() < 0.9 ? 2 : 4);
                int t = rnd.Next(list.Count); int i0 = list[t] / 10; int j0 = list[t] - i0 * 10;
                // The chosen cell is marked in the caller's array before the Tile is created, so
                // the field and the canvas stay in step.
                field[i0, j0] = val;
                return new Tile(val, GetCoord(i0), GetCoord(j0), 4);
            }
            catch { return null; }
        }

        /// <summary>
        /// Возвращает максимальное значение в массиве
        /// </summary>
        public static int GetMaxTile(int[,] field)
        {
            int tile = 0;
            try
            {
                for (int size = field.GetLength(0), i = 0; i < size; ++i)
                    for (int j = 0; j < size; ++j)
                        if (field[i, j] > tile)
                            tile = field[i, j];
            }
            catch { tile = 0; }
            return tile;
        }
    }
}
