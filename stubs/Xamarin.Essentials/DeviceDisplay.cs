// Stand-in for Xamarin.Essentials DeviceDisplay: a fixed portrait display.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Reports a fixed 1080 by 1920 portrait display and never raises MainDisplayInfoChanged,
    /// unlike Xamarin.Essentials, which reads the device and signals its changes.
    /// </summary>
    public enum DisplayOrientation
    {
        Unknown,
        Portrait
    }

    public enum DisplayRotation
    {
        Unknown,
        Rotation0,
        Rotation90,
        Rotation180,
        Rotation270
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density, DisplayOrientation orientation, DisplayRotation rotation)
        {
            Width = width;
            Height = height;
            Density = density;
            Orientation = orientation;
            Rotation = rotation;
        }

        /// <summary>Raw pixels.</summary>
        public double Width { get; }

        public double Height { get; }

        public double Density { get; }

        public DisplayOrientation Orientation { get; }

        public DisplayRotation Rotation { get; }
    }

    public class DisplayInfoChangedEventArgs : EventArgs
    {
        public DisplayInfo DisplayInfo { get; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo { get; } = new DisplayInfo(1080, 1920, 3, DisplayOrientation.Portrait, DisplayRotation.Rotation0);

        public static event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged;
    }
}
