namespace Lanvatec.AppXam.Core.Classes
{
    /// <summary>
    /// Screen orientation as the app and the sensor library name it.
    /// </summary>
    public enum ScreenOrientationMode
    {
        Undefined,
        Portrait,
        PortraitUp = Portrait,
        RotationUp = Portrait,
        UpsideDown,
        PortraitDown = UpsideDown,
        RotationDown = UpsideDown,
        LandscapeLeft,
        RotationLeft = LandscapeLeft,
        LandscapeRight,
        RotationRight = LandscapeRight
    }
}
