// Orientation helpers.
namespace Lanvatec.AppXam.Core.Classes
{
    public static class ScreenExtensions
    {
        public static bool IsLandscape(this ScreenOrientationMode mode) =>
            mode == ScreenOrientationMode.LandscapeLeft || mode == ScreenOrientationMode.LandscapeRight;
    }
}
