// Stand-in for Xam.Plugin.SimpleAudioPlayer: the player contract; the platform (or the host) supplies the implementation.
using System;
using System.IO;

namespace Plugin.SimpleAudioPlayer
{
    public interface ISimpleAudioPlayer
    {
        event EventHandler PlaybackEnded;

        bool Load(Stream audioStream);

        void Play();

        void Stop();
    }
}
