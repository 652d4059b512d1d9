using Plugin.SimpleAudioPlayer;
using System;
using System.IO;

namespace Zalvira.App.Mobile
{
    /// <summary>
    /// Methods for playing sound.
    /// </summary>
    public class SoundPlayer : ISoundPlayer
    {
        #region Private fields

        /// <summary>
        /// Contains the application state.
        /// </summary>
        private readonly ISettings settings;

        #endregion Private fields

        #region Public constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SoundPlayer"/> class.
        /// </summary>
        /// <param name="settings">Contains the application state.</param>
        public SoundPlayer(ISettings settings)
        {
            // Null is refused here so PlaySound can read the setting without a check.
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        #endregion Public constructors

        #region Public methods

        /// <summary>
        /// Plays a sound.
        /// </summary>
        /// <param name="stream">Specifies the contents of the sound.</param>
        public void PlaySound(Stream stream)
        {
            // Do nothing if sounds are disabled.

            if (!settings.AreSoundsEnabled)
                return;

            // Load and play the sound.

            var player = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();

            // A stream the player cannot load surfaces as an exception instead of playing nothing.
            if (!player.Load(stream))
                throw new Exception("Failed to load sound.");

            // Each call owns its player, which stops and disposes itself when playback ends. The
            // handler is attached before Play, so a sound that ends early still releases it.
            player.PlaybackEnded += (sender, e) => { player.Stop(); player.Dispose(); };

            player.Play();
        }

        #endregion Public methods
    }
}
