/*
 * Converts a geolocator Position into LocationData and, on iOS only, corrects the bearing for the
 * current screen orientation. Road, station and direction are always left null.
 */
using Plugin.Geolocator.Abstractions;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.SensorLibrary.DTO;
using Xamarin.Forms;

namespace Lanvatec.AppXam.SensorLibrary.Extensions
{
    public static class PositionExtensions
    {
        public static LocationData ToLocationData(this Position position, string source, ScreenOrientationMode orientation)
        {
            LocationData locationData = new LocationData(position.Longitude,
                position.Latitude,
                position.Altitude,
                position.Speed,
                position.Heading,
                position.Accuracy,
                position.AltitudeAccuracy,
                position.Timestamp,
                source,
                null,
                null,
                null);

            // A DebugPosition that carries its own Screen value takes precedence over the
            // orientation argument.
            if (position is DebugPosition dp)
            {
                if (dp.Screen.HasValue)
                {
                    orientation = dp.Screen.Value;
                }
            }

            // On other platforms the bearing is returned unchanged, with no normalisation.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // angles are flipped around in iOS
                if (orientation == ScreenOrientationMode.UpsideDown)
                {
                    locationData.Bearing -= 180.0d;
                }
                else if (orientation == ScreenOrientationMode.LandscapeLeft)
                {
                    locationData.Bearing += 90.0d;
                }
                else if (orientation == ScreenOrientationMode.LandscapeRight)
                {
                    locationData.Bearing -= 90.0d;
                }

                // Brings the bearing back into the range 0 to 360. For example, a bearing of 300
                // in LandscapeLeft becomes 390 and then 30, and a bearing of 30 in LandscapeRight
                // becomes -60 and then 300. Portrait leaves the bearing unchanged, apart from this
                // range fix.
                while (locationData.Bearing >= 360.0d)
                {
                    locationData.Bearing %= 360.0d;
                }

                while (locationData.Bearing < 0.0d)
                {
                    locationData.Bearing += 360.0d;
                }
            }

            return locationData;
        }
    }
}
