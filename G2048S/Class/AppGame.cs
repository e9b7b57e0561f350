/*
 * Runs a single 4x4 game of sliding number tiles: an integer grid holds the values, while a Canvas
 * holds the Tile controls that show them. A swipe moves tiles on a copy of the grid. Only if some
 * tile moved does the copy replace the grid, add to the score and start a canvas animation. When
 * that animation finishes, OnCanvasAnimationComplete makes the Canvas children match the grid and
 * adds one new tile. When the scale animation that follows ends, OnScaleAnimationComplete checks
 * for a 2048 tile or a blocked board and raises EndGame. Save and Load write and read the grid and
 * flags as a binary file in isolated storage.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using TileControlS;

namespace G2048S.Class
{
    public class AppGame : INotifyPropertyChanged
    {
        #region Методы обратного вызова

        /// <summary>
        /// Parameterless callback signature used by the EndGame field, which is invoked when State
        /// becomes Win or Lose.
        /// </summary>
        public delegate void EndEventHandler();

        #endregion

        /// <summary>
        /// Only Score raises PropertyChanged; the other properties change without notification.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Метод обратного вызова для конца игры
        /// </summary>
        public EndEventHandler EndGame;

        /// <summary>
        /// Холст, на котором строятся плит(к)и
        /// </summary>
        public Canvas View { get; private set; }

        /// <summary>
        /// Данные для игрового поля
        /// </summary>
        private int[,] Field;
        
        /// <summary>
        /// Размер игрового поля
        /// </summary>
        public int FieldSize { get; private set; }

        /// <summary>
        /// Очки игрока в текущей игре
        /// </summary>
        private int _score;

        /// <summary>
        /// Listeners are notified on every set, including the increments in Swipe and the
        /// assignment in Load.
        /// </summary>
        public int Score 
        {
            get { return _score; }
            set 
            {
                _score = value;
                OnPropertyChanged("Score");
            } 
        }

        /// <summary>
        /// Максимальная плита на поле
        /// </summary>
        public int MaxTile
        {
            // Computed from the grid on every read, so it reflects merged values as soon as Swipe
            // replaces Field.
            get { return FieldHelper.GetMaxTile(Field); }
        }

        /// <summary>
        /// Id игрового процесса
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Флаг состояния игрового процесса (0 - начало)
        /// </summary>
        public int State { get; private set; }

        /// <summary>
        /// Проверяется ли достижение 2048
        /// </summary>
        public bool IsCheckWin { get; private set; }

        /// <summary>
        /// Флаг для проверки события добавления новой плитки после окончания анимации холста
        /// </summary>
        private bool IsNeedTile { get; set; }

        #region Порядок игры

        /// <summary>
        /// Конструктор нового игрового процесса
        /// </summary>
        /// <param name="restore">Флаг загрузки игрового процесса из памяти</param>
        public AppGame(bool restore = false)
        {
            // значения по умолчанию
            FieldSize = 4;
            // All cells start at zero, which the move and check code treat as empty.
            Field = new int[FieldSize, FieldSize];
            // The Canvas is created before the restore check, so both new and loaded games have a
            // view to add tiles to.
            View = new Canvas();
            View.Margin = new Thickness(8);

            // A restored game skips the ID, state, flags and starting tiles, because Load reads
            // them from the file right after construction.
            if (restore)
                return;
            
            // значения новой игры
            ID = App.Registry.GetEmptyId();
            // The ID drawn just above links this game to its entry in the registry's top-five
            // list, which SetScore replaces on each scoring move.
            State = PlayState.Play;
            // IsCheckWin starts true, so the first 2048 tile ends the game as a win; Continue
            // clears it.
            IsCheckWin = true;
            IsNeedTile = false;
            
            // добавление в начало 2-х новых плиток
            ScaleAnimationHelper scale = new ScaleAnimationHelper();
            // Each attempt that returns a tile adds it to the Canvas and to one show animation,
            // which plays once for both tiles.
            for (int i = 0; i < 2; i++)
            {
                Tile new_tile = FieldHelper.GetNewRandomTile(Field);
                if (new_tile != null)
                {
                    View.Children.Add(new_tile);
                    scale.AddAsShow(new_tile);
                }
            }
            scale.Play();
        }

        #endregion

        #region Алгоритм игры

        /// <summary> 
        /// Движение плиток по направлению Left (влево)
        /// </summary>
        /// <param name="tField">Копия игрового поля</param>
        /// <param name="tScore">Очки за ход</param>
        /// <param name="animation">Анимация для передачи в холст</param>
        private void RouteLeft(int[,] tField, out int tScore, out CanvasAnimationHelper animation)
        {
            // Each row is scanned from the left edge outward, so every tile meets its left
            // neighbours already in their final places for this move.
            tScore = 0;
            // Left and Right ask the helper with false, Up and Down with true; each Add call below
            // registers one moved tile and its offset.
            animation = CanvasAnimationHelper.Get(false);
            //--- подгонка плиток ---
            for (int j = 0; j < FieldSize; j++)
                for (int i = 0; i < FieldSize; i++)
                    if (tField[i, j] != 0)
                    {
                        // shift counts the cells moved and is negative here, since tiles travel
                        // toward index 0.
                        int shift = 0;
                        // Slides over empty cells only; a cell merged earlier in this move holds a
                        // negative value, which is not zero, so the slide stops against it.
                        while ((i + shift) > 0 && tField[i + shift - 1, j] == 0)
                            shift--;
                        // A merge needs a positive equal neighbour, so a cell produced by a merge
                        // in this move cannot merge again. Example: row 2,2,2,0 becomes -4,2,0,0
                        // with 4 points, and Swipe later takes absolute values to get 4,2,0,0.
                        if ((i + shift) > 0 && tField[i + shift - 1, j] > 0 && tField[i + shift - 1, j] == tField[i, j])
                        {
                            shift--;
                            tScore += tField[i, j] * 2;
                            // Negating both cells makes their sum below equal minus twice the
                            // value, which holds the doubled number and marks the cell as merged.
                            tField[i + shift, j] *= -1;
                            tField[i, j] *= -1;
                        }
                        if (shift < 0)
                        {
                            // For a plain slide this moves the value into the empty target; for a
                            // merge it adds the two negated halves.
                            tField[i + shift, j] += tField[i, j];
                            tField[i, j] = 0;
                            // Only the first Tile returned for the source cell is animated; when
                            // none is found, no movement is recorded for this tile.
                            List<Tile> childs = FieldHelper.GetChilds(View, i, j);
                            if (childs.Count > 0)
                                animation.Add(childs[0], FieldHelper.GetCoord(shift));
                        }
                    }
        }

        /// <summary> 
        /// Движение плиток по направлению Up (вверх)
        /// </summary>
        /// <param name="tField">Копия игрового поля</param>
        /// <param name="tScore">Очки за ход</param>
        /// <param name="animation">Анимация для передачи в холст</param>
        private void RouteUp(int[,] tField, out int tScore, out CanvasAnimationHelper animation)
        {
            // Same steps as RouteLeft with i and j swapped: each column is scanned from the top,
            // and shift goes negative toward j = 0.
            tScore = 0;
            animation = CanvasAnimationHelper.Get(true);
            //--- подгонка плиток ---
            for (int i = 0; i < FieldSize; i++)
                for (int j = 0; j < FieldSize; j++)
                    if (tField[i, j] != 0)
                    {
                        int shift = 0;
                        while ((j + shift) > 0 && tField[i, j + shift - 1] == 0)
                            shift--;
                        // As in RouteLeft, only a positive equal neighbour above can merge, so
                        // merged cells stay single for this move.
                        if ((j + shift) > 0 && tField[i, j + shift - 1] > 0 && tField[i, j + shift - 1] == tField[i, j])
                        {
                            shift--;
                            tScore += tField[i, j] * 2;
                            tField[i, j + shift] *= -1;
                            tField[i, j] *= -1;
                        }
                        if (shift < 0)
                        {
                            tField[i, j + shift] += tField[i, j];
                            tField[i, j] = 0;
                            List<Tile> childs = FieldHelper.GetChilds(View, i, j);
                            if (childs.Count > 0)
                                animation.Add(childs[0], FieldHelper.GetCoord(shift));
                        }
                    }
        }

        /// <summary> 
        /// Движение плиток по направлению Right (вправо)
        /// </summary>
        /// <param name="tField">Копия игрового поля</param>
        /// <param name="tScore">Очки за ход</param>
        /// <param name="animation">Анимация для передачи в холст</param>
        private void RouteRight(int[,] tField, out int tScore, out CanvasAnimationHelper animation)
        {
            // Mirror of RouteLeft: each row is scanned from the right edge, shift is positive, and
            // the bound is FieldSize - 1.
            tScore = 0;
            animation = CanvasAnimationHelper.Get(false);
            //--- подгонка плиток ---
            for (int j = 0; j < FieldSize; j++)
                for (int i = FieldSize - 1; i >= 0; i--)
                    if (tField[i, j] != 0)
                    {
                        int shift = 0;
                        while ((i + shift) < (FieldSize - 1) && tField[i + shift + 1, j] == 0)
                            shift++;
                        // The same negative-mark rule blocks a second merge; for example, row
                        // 0,2,2,2 becomes 0,0,2,-4.
                        if ((i + shift) < (FieldSize - 1) && tField[i + shift + 1, j] > 0 && tField[i + shift + 1, j] == tField[i, j])
                        {
                            shift++;
                            tScore += tField[i, j] * 2;
                            tField[i + shift, j] *= -1;
                            tField[i, j] *= -1;
                        }
                        if (shift > 0)
                        {
                            tField[i + shift, j] += tField[i, j];
                            tField[i, j] = 0;
                            List<Tile> childs = FieldHelper.GetChilds(View, i, j);
                            if (childs.Count > 0)
                                animation.Add(childs[0], FieldHelper.GetCoord(shift));
                        }
                    }
        }

        /// <summary> 
        /// Движение плиток по направлению Down (вниз)
        /// </summary>
        /// <param name="tField">Копия игрового поля</param>
        /// <param name="tScore">Очки за ход</param>
        /// <param name="animation">Анимация для передачи в холст</param>
        private void RouteDown(int[,] tField, out int tScore, out CanvasAnimationHelper animation)
        {
            // Mirror of RouteUp: each column is scanned from the bottom, with a positive shift
            // toward FieldSize - 1.
            tScore = 0;
            animation = CanvasAnimationHelper.Get(true);
            //--- подгонка плиток ---
            for (int i = 0; i < FieldSize; i++)
                for (int j = FieldSize - 1; j >= 0; j--)
                    if (tField[i, j] != 0)
                    {
                        int shift = 0;
                        while ((j + shift) < (FieldSize - 1) && tField[i, j + shift + 1] == 0)
                            shift++;
                        if ((j + shift) < (FieldSize - 1) && tField[i, j + shift + 1] > 0 && tField[i, j + shift + 1] == tField[i, j])
                        {
                            shift++;
                            tScore += tField[i, j] * 2;
                            tField[i, j + shift] *= -1;
                            tField[i, j] *= -1;
                        }
                        if (shift > 0)
                        {
                            tField[i, j + shift] += tField[i, j];
                            tField[i, j] = 0;
                            List<Tile> childs = FieldHelper.GetChilds(View, i, j);
                            if (childs.Count > 0)
                                animation.Add(childs[0], FieldHelper.GetCoord(shift));
                        }
                    }
        }

        /// <summary>
        /// Проверяет игровое поле на успех
        /// </summary>
        /// <returns>При нахождении тайла 2048 возвращает true</returns>
        private bool CheckWin()
        {
            // Looks for a cell exactly equal to 2048; any larger value does not match.
            for (int j = 0; j < FieldSize; j++)
                for (int i = 0; i < FieldSize; i++)
                    if (Field[i, j] == 2048)
                        return true;
            return false;
        }
        
        /// <summary>
        /// Проверяет игровое поле на достижение конца игры
        /// </summary>
        /// <returns>Если на игровом поле нет свободных ячеек и нет ячеек, куда можно ходить возвращает true</returns>
        private bool CheckLose()
        {
            // Returns true only when every cell is filled and no two horizontally or vertically
            // adjacent cells hold equal values. Example: a full board alternating 2 and 4 like a
            // chessboard has no equal neighbours, so it returns true.
            for (int j = 0; j < FieldSize; j++)
                for (int i = 0; i < FieldSize; i++)
                {
                    if (Field[i, j] == 0)
                        return false;
                    //--- проверка влево ---
                    if (i > 0)
                        if (Field[i - 1, j] == 0 || Field[i - 1, j] == Field[i, j])
                            return false;
                    //--- проверка вверх ---
                    if (j > 0)
                        if (Field[i, j - 1] == 0 || Field[i, j - 1] == Field[i, j])
                            return false;
                    //--- проверка вправо ---
                    if (i < (FieldSize - 1))
                        if (Field[i + 1, j] == 0 || Field[i + 1, j] == Field[i, j])
                            return false;
                    //--- проверка вниз ---
                    if (j < (FieldSize - 1))
                        if (Field[i, j + 1] == 0 || Field[i, j + 1] == Field[i, j])
                            return false;
                }
            return true;
        }

        /// <summary>
        /// Метод обратного вызова для Canvas анимации. Синхронизация результатов игры.
        /// </summary>
        /// <param name="e">Пустое значение</param>
        private void OnCanvasAnimationComplete(EventArgs e)
        {
            // Tiles whose value changes are collected here; the Complete event of this animation
            // leads to the win and lose checks after each animated move.
            ScaleAnimationHelper scale = new ScaleAnimationHelper();
            //--- если игровое значение отлично, то необходимо добавить или убавить тайл ---
            scale.Complete += OnScaleAnimationComplete;
            for (int i = 0; i < FieldSize; i++)
                for (int j = 0; j < FieldSize; j++)
                {
                    // Each cell's Tile controls are brought into agreement with the grid.
                    List<Tile> tiles = FieldHelper.GetChilds(View, i, j);
                    //--- если поле пусто ---
                    if (tiles.Count == 0)
                        continue;
                    //--- если плиток больше одной ---
                    while (tiles.Count > 1)
                    {
                        // After a merge two Tiles share a cell; earlier entries are removed until
                        // only the last one in the list stays.
                        View.Children.Remove(tiles[0]);
                        tiles.RemoveAt(0);
                    }
                    //--- если игровое поле меньше плиток ---
                    if (Field[i, j] == 0)
                    {
                        // A Tile left on a cell that the grid marks as empty is removed.
                        View.Children.Remove(tiles[0]);
                        tiles.RemoveAt(0);
                    }
                    //--- если плитка не совпадает ---
                    else if (tiles[0].Value != Field[i, j]) 
                    {
                        // A surviving Tile whose number differs, such as a merge target, takes the
                        // grid value and gets a scale animation.
                        tiles[0].Value = Field[i, j];
                        scale.Add(tiles[0]);
                    }
                }
            
            //--- добавление новой плитки ---
            if (IsNeedTile)
            {
                // IsNeedTile is set by Swipe and is cleared only when a tile is actually placed,
                // so a null result leaves it set.
                Tile new_tile = FieldHelper.GetNewRandomTile(Field);
                if (new_tile != null)
                {
                    IsNeedTile = false;
                    // The new tile starts transparent and is then registered with AddAsShow on the
                    // same scale animation.
                    new_tile.Opacity = 0;
                    View.Children.Add(new_tile);
                    scale.AddAsShow(new_tile);
                }
            }
            scale.Play();
        }

        /// <summary>
        /// Метод обратного вызова для Scale анимации. Проверяет на достижение 2048 и на отсутствие возможности хода.
        /// </summary>
        /// <param name="e">Пустое значение</param>
        private void OnScaleAnimationComplete(EventArgs e)
        {
            // Only a game in play is checked, so a game that has already ended is not counted
            // again.
            if (State != PlayState.Play)
                return;

            // The win check is skipped after Continue, when IsCheckWin is false.
            if (IsCheckWin && CheckWin())
            {
                State = PlayState.Win;
                App.Registry.GamesWin++;
                // A null argument, as Load passes, skips the sound.
                if (e != null)
                    AppSound.Play(Sounds.Win);
                // EndGame is raised after State and the counters change, so a handler sees the
                // final state.
                if (EndGame != null)
                    EndGame();
                return;
            }

            if (CheckLose())
            {
                State = PlayState.Lose;
                // A loss is counted only while IsCheckWin is true; after a win and Continue it is
                // false, so the later loss is not added.
                if (IsCheckWin)
                    App.Registry.GamesLose++;
                if (e != null)
                    AppSound.Play(Sounds.Lose);
                if (EndGame != null)
                    EndGame();
                return;
            }
        }

        #endregion

        #region Пользовательские методы

        /// <summary>
        /// Метод работает в игровом процессе, когда происходит движение свайпа
        /// </summary>
        /// <param name="mode">Направление движения</param>
        public void Swipe(Route mode)
        {
            // Swipes are ignored unless the game is in play, including while a Win waits for
            // Continue.
            if (State != PlayState.Play)
                return;

            CanvasAnimationHelper.Dispose();
            int[,] tField = new int[FieldSize, FieldSize];
            // The move works on a copy so that the real grid stays unchanged when nothing moves;
            // Array.Copy copies all 16 cells of the two-dimensional array.
            Array.Copy(Field, tField, Field.Length);
            int tScore = 0;
            CanvasAnimationHelper tAnimation = null;
            //--- движение по полю ---
            switch (mode)
            {
                // Each route fills the copy, the move's score and an animation with one entry per
                // moved tile that has a Tile control.
                case Route.Left: RouteLeft(tField, out tScore, out tAnimation); break;
                case Route.Up: RouteUp(tField, out tScore, out tAnimation); break;
                case Route.Right: RouteRight(tField, out tScore, out tAnimation); break;
                case Route.Down: RouteDown(tField, out tScore, out tAnimation); break;
            }
            //--- если есть анимация и есть движение ---
            if (tAnimation != null && tAnimation.Count > 0)
            {
                // анимация
                tAnimation.Complete += OnCanvasAnimationComplete;
                // синхронизация поля
                for (int j = 0; j < FieldSize; j++)
                    for (int i = 0; i < FieldSize; i++)
                        tField[i, j] = Math.Abs(tField[i, j]);
                // The Math.Abs pass above clears the merge marks before the copy becomes the grid,
                // so later moves and checks see positive values.
                Field = tField;
                // начисление очков
                Score += tScore;
                // The registry gets the running score and current largest tile under this game's
                // ID after every move, not only at the end.
                App.Registry.SetScore(Score, MaxTile, ID);
                // установка триггера новой плитки
                IsNeedTile = true;
                // IsNeedTile, set just above, tells OnCanvasAnimationComplete to add a tile once
                // this animation finishes.
                tAnimation.Play();
                AppSound.Play(Sounds.Move);
            }
        }

        /// <summary>
        /// Метод, выполняющегося после достижения 2048, при котором можно продолжить игру
        /// </summary>
        public void Continue()
        {
            // Only valid from Win; it turns off win checking for the rest of the game and resumes
            // play.
            if (State != PlayState.Win)
                return;
            IsCheckWin = false;
            State = PlayState.Play;
        }

        #endregion

        #region Сохранение и загрузка

        /// <summary>
        /// Сохраняет текущий игровой процесс
        /// </summary>
        /// <param name="game">Игровой процесс</param>
        public static void Save(AppGame game)
        {
            // Any storage error is caught and ignored.
            try
            {
                IsolatedStorageFile isolated = IsolatedStorageFile.GetUserStoreForApplication();
                // A null game leaves nothing to resume, so the save file is deleted, and a later
                // Load then returns null.
                if (game == null)
                {
                    isolated.DeleteFile("game.save");
                    return;
                }
                // FileMode.Create replaces any existing save.
                IsolatedStorageFileStream iso_file = new IsolatedStorageFileStream(
                    "game.save", FileMode.Create, isolated);
                using BinaryWriter writer = new BinaryWriter(iso_file);
                // Layout: 16 cells with i outer and j inner, then Score, ID, State, IsCheckWin and
                // IsNeedTile; Load must read in exactly this order.
                for (int i = 0; i < game.FieldSize; i++)
                    for (int j = 0; j < game.FieldSize; j++)
                        writer.Write(game.Field[i, j]);
                writer.Write(game.Score);
                writer.Write(game.ID);
                writer.Write(game.State);
                writer.Write(game.IsCheckWin);
                // IsNeedTile is still true when the game is saved after a move but before its
                // animation added the new tile.
                writer.Write(game.IsNeedTile);
                writer.Close();
            }
            catch { }
        }

        /// <summary>
        /// Загружает игровой процесс из памяти
        /// </summary>
        /// <returns>Нулевое значение, если нет объекта в памяти</returns>
        public static AppGame Load()
        {
            // Any failure, including a missing save file, returns null.
            try
            {
                // The restore constructor gives an empty grid and Canvas, with no starting tiles
                // and no new ID.
                AppGame game = new AppGame(true);
                IsolatedStorageFile isolated = IsolatedStorageFile.GetUserStoreForApplication();
                IsolatedStorageFileStream iso_file = new IsolatedStorageFileStream(
                    "game.save", FileMode.Open, isolated);
                using BinaryReader reader = new BinaryReader(iso_file);
                for (int i = 0; i < game.FieldSize; i++)
                    for (int j = 0; j < game.FieldSize; j++)
                    {
                        int v = reader.ReadInt32();
                        if (v != 0)
                        {
                            // Each nonzero value gets a Tile placed directly at its cell, with no
                            // animation.
                            Tile tile = new Tile(v, FieldHelper.GetCoord(i), FieldHelper.GetCoord(j), 4);
                            game.Field[i, j] = v;
                            game.View.Children.Add(tile);
                        }
                    }
                // Score is set through the property, so bound listeners are notified.
                game.Score = reader.ReadInt32();
                game.ID = reader.ReadInt32();
                game.State = reader.ReadInt32();
                game.IsCheckWin = reader.ReadBoolean();
                game.IsNeedTile = reader.ReadBoolean();
                reader.Close();
                // A move that was saved before its new tile appeared is completed here by adding
                // that tile at once.
                if (game.IsNeedTile)
                {
                    Tile tile = FieldHelper.GetNewRandomTile(game.Field);
                    if (tile != null)
                    {
                        game.IsNeedTile = false;
                        game.View.Children.Add(tile);
                    }
                }
                // Runs the win and lose checks on the restored board with a null argument, so no
                // sound plays; a saved Win or Lose state returns at once.
                game.OnScaleAnimationComplete(null);
                return game;
            }
            catch 
            { 
                return null; 
            }
        }

        #endregion
    }
}
