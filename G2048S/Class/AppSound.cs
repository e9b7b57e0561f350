/*
 * Plays short game sound effects from content files, one at a time, and only when sound is enabled
 * in the registry. Play calls Stop to dispose the previous effect before loading the next one into
 * the shared field.
 */
using System.IO;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;

namespace G2048S.Class
{
    /// <summary>
    /// Класс для воспроизведения игровых звуков
    /// </summary>
    public static class AppSound
    {
        /// <summary>
        /// Holds the most recently loaded effect, so the next Play or Stop can dispose it.
        /// </summary>
        private static SoundEffect effect;

        /// <summary>
        /// Воспроизводит выбранный звуковой эффект
        /// </summary>
        /// <param name="type">Тип звука</param>
        public static void Play(Sounds type)
        {
            try
            {
                if (!App.Registry.Sound)
                    return;
                Stop();
                string music = "";
                float volume = 1f;
                switch (type)
                {
                    case Sounds.Move: music = "Sounds/Move.wav"; volume = 0.5f; break;
                    case Sounds.Tap: music = "Sounds/Tap.wav"; volume = 0.3f; break;
                    case Sounds.Win: music = "Sounds/Win.wav"; volume = 0.7f; break;
                    case Sounds.Lose: music = "Sounds/Lose.wav"; volume = 0.8f; break;
                }
                using Stream stream = TitleContainer.OpenStream(music);
                effect = SoundEffect.FromStream(stream);
                // XNA audio used outside an XNA game loop needs FrameworkDispatcher.Update before
                // sounds play.
                FrameworkDispatcher.Update();
                // Plays at the chosen volume, with pitch and pan at zero.
                effect.Play(volume, 0, 0);
            }
            catch { }
        }

        /// <summary>
        /// Отключает любое воспроизведение музыки
        /// </summary>
        public static void Stop()
        {
            try
            {
                // Errors here, such as when no effect has been loaded yet, are ignored.
                effect.Dispose();
            }
            catch { }
        }
    }
}
