// Stand-in for the phone's audio output behind Plugin.SimpleAudioPlayer: reads the audio it is given,
// reports it and the volume, and "plays" it without a sound device for its length (a moment for short or non-WAV audio).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Plugin.SimpleAudioPlayer;

namespace JallaTro.Host
{
    public class HostAudioPlayer : ISimpleAudioPlayer
    {
        /// <summary>Everything played, in order.</summary>
        public static readonly List<byte[]> Played = new List<byte[]>();

        const int PlayMs = 300;
        readonly object _lock = new object();
        byte[] _audio;
        int _playId;

        public double Duration { get; private set; }
        public bool IsPlaying { get; private set; }
        public double Volume { get; set; } = 1;
        public event EventHandler PlaybackEnded;

        public bool Load(Stream audioStream)
        {
            var ms = new MemoryStream();
            audioStream.CopyTo(ms);
            _audio = ms.ToArray();
            Duration = WavSeconds(_audio);
            Console.WriteLine($"audio: loaded {_audio.Length} bytes");
            return _audio.Length > 0;
        }

        public void Play()
        {
            int id;
            lock (_lock)
            {
                id = ++_playId;
                IsPlaying = true;
            }
            lock (Played) Played.Add(_audio);
            Console.WriteLine($"audio: playing at volume {Volume:0.##}");
            new Timer(t => { ((Timer)t).Dispose(); End(id); }).Change(Math.Max(PlayMs, (int)(Duration * 1000)), Timeout.Infinite);
        }

        public void Stop()
        {
            lock (_lock)
            {
                _playId++;
                if (!IsPlaying) return;
                IsPlaying = false;
            }
            Console.WriteLine("audio: stopped");
        }

        /// <summary>A playback that was stopped or replaced meanwhile does not end the current one.</summary>
        void End(int id)
        {
            lock (_lock)
            {
                if (id != _playId || !IsPlaying) return;
                IsPlaying = false;
            }
            Console.WriteLine("audio: ended");
            PlaybackEnded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Length of a PCM WAV from its byte rate; other formats report 0.</summary>
        static double WavSeconds(byte[] a)
        {
            if (a.Length < 44 || Encoding.ASCII.GetString(a, 0, 4) != "RIFF") return 0;
            var byteRate = BitConverter.ToInt32(a, 28);
            return byteRate > 0 ? (a.Length - 44) / (double)byteRate : 0;
        }
    }
}
