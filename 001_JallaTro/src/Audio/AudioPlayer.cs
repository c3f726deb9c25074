/*
 * Plays one audio request at a time and reports progress as status messages on the event
 * aggregator. A Play message replaces `current` under a lock, stops any earlier play, then loads
 * either a stream from the message or a generated beep, and plays it. Stop, `PlaybackEnded` and
 * load errors all end in `Finish`, which clears `current` only if it still refers to the same
 * Play, so a replaced request can't clear its successor. Each status change is published as
 * `Status`, or as `Status<T>` when the Play names a type, and `RequestStatus` re-reads the last
 * one.
 */
using System;
using System.IO;
using System.Text;
using Caliburn.Micro;
using NLog;
using Plugin.SimpleAudioPlayer;

namespace JallaTro.Audio
{
    /// <summary>
    /// Plays the audio each Play message names through the platform's ISimpleAudioPlayer and
    /// publishes its Status.
    /// </summary>
    public class AudioPlayer : IHandle<Play>, IHandle<Stop>, IHandle<RequestStatus>
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Guards the read-and-swap of `current` in `Handle(Play)` and the check-and-clear in
        /// `Finish`, so the two can't interleave.
        /// </summary>
        private readonly object playLock = new object();
        private ISimpleAudioPlayer player;
        /// <summary>
        /// The Play being loaded or played, null when idle; it is compared by reference as a token
        /// to tell whether a request is still the live one.
        /// </summary>
        private Play current;
        /// <summary>
        /// Last value passed to `SetStatus`; `RequestStatus` reports it only while `current` is
        /// set.
        /// </summary>
        private AudioStatus status = AudioStatus.Stopped;

        public AudioPlayer(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            _eventAggregator.Subscribe(this);
        }

        private ISimpleAudioPlayer Player
        {
            get
            {
                if (player == null)
                {
                    // Resolved lazily on first use, and the `PlaybackEnded` handler is attached
                    // only here, once.
                    player = IoC.Get<ISimpleAudioPlayer>();
                    // Reads `current` when playback ends, not when the handler is attached, so it
                    // finishes whatever Play is live at that moment.
                    player.PlaybackEnded += (s, e) => Finish(current);
                }
                return player;
            }
        }

        /// <summary>A new Play replaces whatever is playing; a stream fetched after it was replaced is dropped.</summary>
        public async void Handle(Play message)
        {
            Play previous;
            lock (playLock)
            {
                previous = current;
                // Swapping under the lock means a concurrent `Finish` for the previous Play sees
                // that it is no longer current and does nothing.
                current = message;
            }
            try
            {
                if (previous != null)
                {
                    Player.Stop();
                    PublishStatus(previous, AudioStatus.Stopped);
                }
                SetStatus(message, AudioStatus.Loading);
                // While the stream is awaited, another Play can arrive and replace `current`.
                var stream = message.PlayShortBeep ? Beep() : await message.GetStream();
                // A replaced request returns here without touching the player or publishing, since
                // the newer Play now owns them.
                if (current != message)
                    return;
                // A null, empty or unloadable stream ends this Play as Stopped rather than leaving
                // it at Loading.
                if (stream == null || stream.Length == 0 || !Player.Load(stream))
                {
                    Finish(message);
                    return;
                }
                var settings = IoC.Get<Settings.Settings>();
                Player.Volume = settings.OverrideAudioVolume ? settings.AudioVolume / 100 : 1;
                Player.Play();
                SetStatus(message, AudioStatus.Playing);
            }
            catch (Exception e)
            {
                logger.Error(e, "Error playing audio");
                // `Finish` publishes Stopped only if this message is still current, so an error in
                // a superseded request stays silent.
                Finish(message);
            }
        }

        /// <summary>A plain Stop stops anything; Stop&lt;T&gt; only audio of type T.</summary>
        public void Handle(Stop message)
        {
            var playing = current;
            // A Stop with a null `Playing` stops anything; otherwise its type must equal the
            // current Play's type, or the message is ignored.
            if (playing == null || (message.Playing != null && message.Playing != playing.Playing))
                return;
            try
            {
                Player.Stop();
            }
            catch (Exception e)
            {
                logger.Error(e, "Error stopping audio");
            }
            // Runs even if `Player.Stop` threw, so `current` is still cleared and Stopped
            // published.
            Finish(playing);
        }

        public void Handle(RequestStatus message)
        {
            // With nothing playing, this reports Stopped whatever `status` last held.
            PublishStatus(current, current == null ? AudioStatus.Stopped : status);
        }

        private void Finish(Play play)
        {
            lock (playLock)
            {
                // A repeated finish of the same Play finds `current` already null and returns, so
                // Stopped is published once per Play.
                if (play == null || current != play)
                    return;
                current = null;
            }
            SetStatus(play, AudioStatus.Stopped);
        }

        private void SetStatus(Play play, AudioStatus value)
        {
            status = value;
            PublishStatus(play, value);
        }

        /// <summary>Audio of a type T is reported as Status&lt;T&gt;, which Status handlers also receive.</summary>
        private void PublishStatus(Play play, AudioStatus value)
        {
            // The generic type is built at run time from `Play.Playing`; for `Playing ==
            // typeof(X)` the message is a `Status<X>`.
            var message = play?.Playing == null ? new Status() : (Status)Activator.CreateInstance(typeof(Status<>).MakeGenericType(play.Playing));
            message.PlayerStatus = value;
            _eventAggregator.PublishOnBackgroundThread(message);
        }

        /// <summary>A 0.3 s 880 Hz tone as 16-bit mono WAV.</summary>
        private static MemoryStream Beep()
        {
            // At 22050 samples/s, 3/10 of a second is 6615 samples.
            const int rate = 22050, samples = rate * 3 / 10;
            var ms = new MemoryStream();
            // `leaveOpen` is true, so disposing the writer leaves the `MemoryStream` usable for
            // the caller.
            using (var w = new BinaryWriter(ms, Encoding.ASCII, true))
            {
                // RIFF size is the 36 header bytes after this field plus the data: 36 + 6615 × 2 =
                // 13266.
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                // The fmt chunk: size 16, PCM (1), one channel, sample rate, byte rate 22050 × 2 =
                // 44100, block align 2, 16 bits per sample.
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples * 2);
                for (int i = 0; i < samples; i++)
                    w.Write((short)(Math.Sin(2 * Math.PI * 880 * i / rate) * short.MaxValue / 2));
            }
            // Rewinds so the player reads from the RIFF header.
            ms.Seek(0, SeekOrigin.Begin);
            return ms;
        }
    }
}
