/*
 * A ProgressBar that carries ring colour and thickness settings as bindable properties, plus a
 * timed countdown that animates Progress from 0 to 1 and raises AnimationFinished when it
 * completes. Countdown and StopProgress share one animation name, so starting a countdown first
 * aborts any running one and stopping targets the same animation.
 */
using System;
using Caliburn.Micro;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    public class ProgressRing : ProgressBar
    {
        public static readonly BindableProperty RingProgressColorProperty =
            BindableProperty.Create("RingProgressColor", typeof(Color),
                typeof(ProgressRing), Color.FromRgb(234, 105, 92),
                BindingMode.TwoWay);

        public static readonly BindableProperty RingBaseColorProperty =
            BindableProperty.Create("RingBaseColor", typeof(Color),
                typeof(ProgressRing), Color.FromRgb(46, 60, 76), BindingMode.TwoWay);

        public static readonly BindableProperty RingThicknessProperty =
            BindableProperty.Create("RingThickness", typeof(double),
                typeof(ProgressRing), (double) 5, BindingMode.TwoWay);

        private readonly string animationName = "SetProgress";

        /// <summary>
        /// Public delegate field preset to a no-op so it can be invoked without subscribers; it is
        /// raised with null event args.
        /// </summary>
        public EventHandler AnimationFinished = (e, s) => { };

        public Color RingProgressColor
        {
            get => (Color) GetValue(RingProgressColorProperty);
            set => SetValue(RingProgressColorProperty, value);
        }

        public Color RingBaseColor
        {
            get => (Color) GetValue(RingBaseColorProperty);
            set => SetValue(RingBaseColorProperty, value);
        }

        public double RingThickness
        {
            get => (double) GetValue(RingThicknessProperty);
            set => SetValue(RingThicknessProperty, value);
        }

        /// <summary>
        /// Duration is in milliseconds and updates run every 16 ms with linear easing, so with a
        /// duration of 3000 ms Progress is about 0.5 after 1500 ms.
        /// </summary>
        public void Countdown(uint duration)
        {
            StopProgress();
            Progress = 0;
            Execute.OnUIThread(() =>
            {
                (this as IAnimatable).Animate(animationName,
                    // Count update
                    arg => Progress = arg,
                    // 16ms update : 60fps
                    16,
                    // Countdown time
                    duration,
                    // Animation curve
                    Easing.Linear,
                    // Done callback
                    (arg,
                        canceled) =>
                    {
                        // A canceled run resets Progress to 0 instead of raising
                        // AnimationFinished.
                        if (!canceled)
                            AnimationFinished?.Invoke(this, null);
                        else
                            Progress = 0;
                    });
            });
        }

        public void StopProgress()
        {
            Execute.OnUIThread(() =>
            {
                // Aborts only when an animation with this name is running, so calling it while
                // idle does nothing.
                if ((this as IAnimatable).AnimationIsRunning(animationName))
                    (this as IAnimatable).AbortAnimation(animationName);
            });
        }
    }
}
