namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapLngLat
    {
        public RMapLngLat(double lng, double lat)
        {
        }
    }
}
