namespace G2048S.Class
{
    /// <summary>
    /// Значения AppGame.State: 0 - игра, 1 - достигнуто 2048, 2 - нет ходов
    /// </summary>
    public static class PlayState
    {
        public const int Play = 0;
        public const int Win = 1;
        public const int Lose = 2;
    }
}
