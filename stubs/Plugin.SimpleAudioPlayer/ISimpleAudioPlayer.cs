// Stand-in for Xam.Plugin.SimpleAudioPlayer: the player contract; the platform (or the host) supplies the implementation.
using System;
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        event EventHandler PlaybackEnded;

        bool Load(Stream audioStream);

        /// <summary>0 (silent) to 1 (full).</summary>
        double Volume { get; set; }

        void Play();

        void Stop();
    }
}
