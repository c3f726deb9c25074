/*
 * Immutable longitude and latitude pair; both values are fixed by the constructor.
 */
namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapLngLat
    {
        public double Lng { get; }
        public double Lat { get; }

        public RMapLngLat(double lng, double lat)
        {
            Lng = lng;
            Lat = lat;
        }
    }
}
