namespace G2048S.Class
{
    /// <summary>
    /// перечень доступных звуков
    /// </summary>
    public enum Sounds
    {
        /// <summary>
        /// The sounds AppSound can play.
        /// </summary>
        Move, Tap, Win, Lose
    }
}
