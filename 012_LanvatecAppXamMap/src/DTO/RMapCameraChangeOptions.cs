/*
 * Holds the settings that camera moves share: whether and how long to animate, the easing, a
 * projection name and a callback for when the move finishes. Only subclasses can be created, and
 * they start out animated for 1000 ms with ease-in-out.
 */
using System;

namespace Lanvatec.AppXam.Map.DTO
{
    public abstract class RMapCameraChangeOptions
    {
        public bool? Animate { get; set; }
        public Action<RMapCameraChangeFinishCallbackData> OnFinishCallback { get; set; }
        public RMapCameraInterpolator Interpolator { get; set; }

        /// <summary>
        /// in ms
        /// </summary>
        public uint? AnimateDuration { get; set; }
        public string Projection { get; set; }


        protected RMapCameraChangeOptions()
        {
            Animate = true;
            AnimateDuration = 1000;
            Interpolator = RMapCameraInterpolator.EaseInOut;
        }
    }
}
