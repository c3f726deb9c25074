/*
 * A user location fix in which every value is nullable, so any reading, such as speed or altitude
 * accuracy, can be absent.
 */
namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapUserLocationCoordinates
    {
        public double? Longitude { get; set; }
        public double? Latitude { get; set; }
        public double? Heading { get; set; }
        public double? Speed { get; set; }
        public double? Accuracy { get; set; }
        public double? Altitude { get; set; }
        public double? AltitudeAccuracy { get; set; }
    }
}
