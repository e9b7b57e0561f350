using System;

namespace G2048S.Class
{
    public class StatItem
    {
        /// <summary>
        /// Очки
        /// </summary>
        public int Score { get; private set; }
        /// <summary>
        /// Наибольшая плитка
        /// </summary>
        public int Tile { get; private set; }

        /// <summary>
        /// ID Статистики
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// Заполняет объект статистики по выбранным параметрам
        /// </summary>
        public StatItem(int score, int tile, int id)
        {
            Score = score;
            Tile = tile;
            ID = id;
        }

        /// <summary>
        /// По умолчанию
        /// </summary>
        public StatItem()
        {
            Score = 0;
            Tile = 0;
            ID = 0;
        }

        /// <summary>
        /// восстанавливает ключ по строке, или по умолчанию, если невозмоно
        /// </summary>
        /// <param name="args"></param>
        public StatItem(string args)
        {
            try
            {
                // A string with fewer than three parts or a non-numeric part makes every field 0,
                // not only the bad one.
                string[] body = args.Split(':');
                Score = Convert.ToInt32(body[0]);
                Tile = Convert.ToInt32(body[1]);
                ID = Convert.ToInt32(body[2]);
            }
            catch
            { Score = Tile = ID = 0; }
        }

        /// <summary>
        /// Строка вида "очки:плитка:ID"
        /// </summary>
        public override string ToString()
        {
            // Writes the same colon-separated format that the string constructor reads.
            return string.Join(":", new object[] { Score, Tile, ID });
        }
    }
}
