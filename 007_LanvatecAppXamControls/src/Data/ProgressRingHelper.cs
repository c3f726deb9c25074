/*
 * Converts between Xamarin.Forms easing curves and the integer codes 1 to 10, so an easing can be
 * stored or passed as a number. The two methods use the same table in opposite directions, so any
 * listed easing survives a round trip.
 */
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls.Data
{
    public class ProgressRingHelper
    {
        /// <summary>
        /// Anything not in the table, such as Easing.Linear or a custom Easing instance, maps to 0.
        /// </summary>
        public static int EasingMethodToInt(Easing easingMethod)
        {
            if (easingMethod == Easing.BounceIn) return 1;

            if (easingMethod == Easing.BounceOut) return 2;

            if (easingMethod == Easing.CubicIn) return 3;
            if (easingMethod == Easing.CubicInOut) return 4;
            if (easingMethod == Easing.CubicOut) return 5;

            if (easingMethod == Easing.SinIn) return 6;
            if (easingMethod == Easing.SinInOut) return 7;
            if (easingMethod == Easing.SinOut) return 8;

            if (easingMethod == Easing.SpringIn) return 9;
            if (easingMethod == Easing.SpringOut) return 10;

            return 0;
        }

        /// <summary>
        /// Codes outside 1 to 10, including 0, give Easing.Linear. This lets Linear round-trip
        /// through 0, while an unlisted easing comes back as Linear.
        /// </summary>
        public static Easing IntToEasingMethod(int value)
        {
            switch (value)
            {
                case 1:
                    return Easing.BounceIn;
                case 2:
                    return Easing.BounceOut;
                case 3:
                    return Easing.CubicIn;
                case 4:
                    return Easing.CubicInOut;
                case 5:
                    return Easing.CubicOut;
                case 6:
                    return Easing.SinIn;
                case 7:
                    return Easing.SinInOut;
                case 8:
                    return Easing.SinOut;
                case 9:
                    return Easing.SpringIn;
                case 10:
                    return Easing.SpringOut;
            }

            return Easing.Linear;
        }
    }
}
