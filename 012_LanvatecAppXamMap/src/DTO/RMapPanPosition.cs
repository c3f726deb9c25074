namespace Lanvatec.AppXam.Map.DTO
{
    // X is longitude, Y latitude.
    public class RMapPanPosition
    {
        public double? X { get; set; }
        public double? Y { get; set; }
    }
}
