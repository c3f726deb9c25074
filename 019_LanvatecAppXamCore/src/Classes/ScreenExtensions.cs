/*
 * IsLandscape is true only for LandscapeLeft and LandscapeRight, and so also for their Rotation
 * aliases.
 */
namespace Lanvatec.AppXam.Core.Classes
{
    /// <summary>
    /// Orientation helpers.
    /// </summary>
    public static class ScreenExtensions
    {
        public static bool IsLandscape(this ScreenOrientationMode mode) =>
            mode == ScreenOrientationMode.LandscapeLeft || mode == ScreenOrientationMode.LandscapeRight;
    }
}
