namespace G2048S.Class
{
    /// <summary>
    /// перечень доступных напровлений
    /// </summary>
    public enum Route
    {
        /// <summary>
        /// The four swipe directions passed to the game.
        /// </summary>
        Left, Up, Right, Down
    }
}
