/*
 * Converts a Mapbox camera position into the app's view data, with bearing reported as Heading and
 * Center stored as longitude then latitude.
 */
using Com.Mapbox.Mapboxsdk.Camera;
using Lanvatec.AppXam.Map.DTO;

namespace Lanvatec.AppXam.Map.Android.Extensions
{
    public static class CameraExtensions
    {
        public static RMapViewData ToRMapViewData(this Com.Mapbox.Mapboxsdk.Camera.CameraPosition cameraPosition)
        {
            var data = new RMapViewData();
            // The order is [lng, lat], which SetViewData reverses when building a LatLng.
            data.Center = new double[] { cameraPosition.Target.Longitude, cameraPosition.Target.Latitude };
            data.Zoom = cameraPosition.Zoom;
            data.Heading = cameraPosition.Bearing;
            data.Tilt = cameraPosition.Tilt;
            return data;
        }
    }
}
