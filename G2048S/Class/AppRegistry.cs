using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;

namespace G2048S.Class
{
    /// <summary>
    /// Реализует INotifyPropertyChange для использования привязки реестра
    /// </summary>
    public class AppRegistry : INotifyPropertyChanged
    {
        /// <summary>
        /// Settings-backed model; SetValue raises PropertyChanged under the storage key name, so
        /// keys must match the property names used by bindings.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Объект реестра
        /// </summary>
        IsolatedStorageSettings _registry;

        /// <summary>
        /// Получает значение из реестра
        /// </summary>
        /// <param name="key">Ключ</param>
        /// <param name="standart_value">Стандартное значение, если ключ отсутствует</param>
        /// <returns>Значение из реестра</returns>
        private object GetValue(string key, object standart_value)
        {
            // Missing keys fall back to the default without writing it to storage.
            if (!_registry.Contains(key))
                return standart_value;
            return _registry[key];
        }

        /// <summary>
        /// Записывает значение в реестр
        /// </summary>
        /// <param name="key">Ключ</param>
        /// <param name="value">Записываемое значение</param>
        private void SetValue(string key, object value)
        {
            // Changes only the in-memory settings; callers call Save to persist them.
            _registry[key] = value;
            OnPropertyChanged(key);
        }

        /// <summary>
        /// Значение, используемое в стандартном случае
        /// </summary>
        private static readonly int _Zero = 0;

        /// <summary>
        /// Конструктор модели данных реестра
        /// </summary>
        public AppRegistry()
        {
            _registry = IsolatedStorageSettings.ApplicationSettings;
            InitializeTop();
        }
        
        #region Первые пять лучших результатов

        /// <summary>
        /// Значение, используемое в стандартном случае
        /// </summary>
        private static readonly string _Top = "0:0:0";

        /// <summary>
        /// Заполняет в класс лучших результатов
        /// </summary>
        private void InitializeTop()
        {
            // Each top entry is stored as a string parsed by StatItem; the default is "0:0:0".
            _top1 = new StatItem((string)GetValue("Top1", _Top));
            _top2 = new StatItem((string)GetValue("Top2", _Top));
            _top3 = new StatItem((string)GetValue("Top3", _Top));
            _top4 = new StatItem((string)GetValue("Top4", _Top));
            _top5 = new StatItem((string)GetValue("Top5", _Top));
        }

        /// <summary>
        /// Класс первого лучшего результата
        /// </summary>
        private StatItem _top1;
        public StatItem Top1
        {
            get { return _top1; }
            private set
            {
                _top1 = value;
                // Persisted as a string by StatItem.ToString, which the constructor at
                // InitializeTop parses back.
                SetValue("Top1", value.ToString());
            }
        }

        /// <summary>
        /// Класс второго лучшего результата
        /// </summary>
        private StatItem _top2;
        public StatItem Top2
        {
            get { return _top2; }
            private set
            {
                _top2 = value;
                SetValue("Top2", value.ToString());
            }
        }

        /// <summary>
        /// Класс третьего лучшего результата
        /// </summary>
        private StatItem _top3;
        public StatItem Top3
        {
            get { return _top3; }
            private set
            {
                _top3 = value;
                SetValue("Top3", value.ToString());
            }
        }

        /// <summary>
        /// Класс четвертого лучшего результата
        /// </summary>
        private StatItem _top4;
        public StatItem Top4
        {
            get { return _top4; }
            private set
            {
                _top4 = value;
                SetValue("Top4", value.ToString());
            }
        }

        /// <summary>
        /// Класс пятого лучшего результата
        /// </summary>
        private StatItem _top5;
        public StatItem Top5
        {
            get { return _top5; }
            private set
            {
                _top5 = value;
                SetValue("Top5", value.ToString());
            }
        }

        #endregion

        #region Game

        /// <summary>
        /// Количество выигранных игр
        /// </summary>
        public int GamesWin
        {
            get { return (int)GetValue("GamesWin", _Zero); }
            set
            {
                SetValue("GamesWin", value);
                // AllGames is derived, so its binding is notified whenever either counter changes.
                OnPropertyChanged("AllGames");
                _registry.Save();
            }
        }

        /// <summary>
        /// Количество проигранных игр
        /// </summary>
        public int GamesLose
        {
            get { return (int)GetValue("GamesLose", _Zero); }
            set
            {
                SetValue("GamesLose", value);
                OnPropertyChanged("AllGames");
                _registry.Save();
            }
        }

        /// <summary>
        /// Количество сыгранных игр
        /// </summary>
        public int AllGames
        {
            get { return GamesWin + GamesLose; }
        }

        #endregion

        #region Settings

        /// <summary>
        /// Значение, используемое в стандартном случае
        /// </summary>
        private static readonly bool _FBool = false;

        /// <summary>
        /// Включен ли звук
        /// </summary>
        public bool Sound
        {
            // Sound defaults to on, because the default passed is the negation of false.
            get { return (bool)GetValue("Sound", !_FBool); }
            set
            {
                SetValue("Sound", value);
                _registry.Save();
            }
        }
        
        /// <summary>
        /// Если включена тема, то она считывается при введении
        /// </summary>
        public bool DarkTheme
        {
            get { return (bool)GetValue("DarkTheme", _FBool); }
            set
            {
                SetValue("DarkTheme", value);
                _registry.Save();
            }
        }

        #endregion

        #region Пользовательские методы

        /// <summary>
        /// Обнуляет результат, если результат анологичен id
        /// </summary>
        /// <param name="id">id результата</param>
        private void ResetIfExist(int id)
        {
            // Clears only the first entry with this id; the other entries are kept.
            if (_top1.ID == id)
            {
                _top1 = new StatItem();
                return;
            }

            if (_top2.ID == id)
            {
                _top2 = new StatItem();
                return;
            }

            if (_top3.ID == id)
            {
                _top3 = new StatItem();
                return;
            }

            if (_top4.ID == id)
            {
                _top4 = new StatItem();
                return;
            }

            if (_top5.ID == id)
            {
                _top5 = new StatItem();
                return;
            }
        }

        /// <summary>
        /// Устанавливает новый лучший результат, если такой осуществим
        /// </summary>
        /// <param name="score">очки в игре</param>
        /// <param name="tile">тайл в игре</param>
        /// <param name="id">id, полученный в начале игры</param>
        public void SetScore(int score, int tile, int id)
        {
            try
            {
                // Removes this game's old entry before the current score is inserted, so one game
                // holds one slot.
                ResetIfExist(id);
                StatItem newItem = new StatItem(score, tile, id);
                StatItem[] arr = new StatItem[6];
                arr[0] = _top1;
                arr[1] = _top2;
                arr[2] = _top3;
                arr[3] = _top4;
                arr[4] = _top5;
                arr[5] = newItem;
                // Partial selection sort of six items, descending by score; only the first five
                // slots are kept and the lowest drops out.
                for (int i = 0; i < 5; i++)
                    for (int j = i + 1; j < 6; j++)
                        if (arr[i].Score < arr[j].Score)
                        {
                            StatItem tempScore = arr[j];
                            arr[j] = arr[i];
                            arr[i] = tempScore;
                        }
                Top1 = arr[0];
                Top2 = arr[1];
                Top3 = arr[2];
                Top4 = arr[3];
                Top5 = arr[4];
            }
            catch { }
            finally
            {
                // Saves even when sorting or assignment throws, so completed setter writes are
                // persisted.
                _registry.Save();
            }
        }

        /// <summary>
        /// Выдает свободный id
        /// </summary>
        /// <returns>свободный id</returns>
        public int GetEmptyId()
        {
            bool next;
            // The seed is taken from the clock once, so each retry draws a new id.
            Random rnd = new Random((int)DateTime.Now.Ticks);
            int id;
            do
            {
                next = true;
                // Ids are 0 to 99; any id that matches a current top entry, including 0 from an
                // empty entry, is drawn again.
                id = rnd.Next(100);
                if (id == _top1.ID)
                {
                    next = false;
                    continue;
                }

                if (id == _top2.ID)
                {
                    next = false;
                    continue;
                }

                if (id == _top3.ID)
                {
                    next = false;
                    continue;
                }

                if (id == _top4.ID)
                {
                    next = false;
                    continue;
                }

                if (id == _top5.ID)
                {
                    next = false;
                    continue;
                }
            }
            while (!next);
            return id;
        }

        /// <summary>
        /// Сбрасывает все данные пользователя
        /// </summary>
        public void Clear()
        {
            // Removes the stored top entries and counters; the settings Sound and DarkTheme are
            // kept.
            for (int i = 1; i < 6; i++)
                _registry.Remove("Top" + i);
            _registry.Remove("GamesWin");
            _registry.Remove("GamesLose");
            _registry.Save();
            // Reloads the defaults, then notifies bindings so displayed results reset.
            InitializeTop();
            for (int i = 1; i < 6; i++)
                OnPropertyChanged("Top" + i);
            OnPropertyChanged("GamesWin");
            OnPropertyChanged("GamesLose");
            OnPropertyChanged("AllGames");
        }

        #endregion
    }
}
