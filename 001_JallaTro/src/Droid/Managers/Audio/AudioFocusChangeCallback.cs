/*
 * Turns Android's audio-focus listener into a .NET event that raises FocusChanged with each
 * reported focus value. Nothing is raised while no handler is attached.
 */
using Android.Media;
using System;

namespace JallaTro.Droid.Managers.Audio
{
    public class AudioFocusChangeCallback : Java.Lang.Object, AudioManager.IOnAudioFocusChangeListener
    {
        public event EventHandler<AudioFocus> FocusChanged;
        public void OnAudioFocusChange(AudioFocus focusChange)
        {
            FocusChanged?.Invoke(this, focusChange);
        }
    }
}
