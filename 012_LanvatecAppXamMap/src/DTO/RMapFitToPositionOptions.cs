namespace Lanvatec.AppXam.Map.DTO
{
    // Padding is left, top, right, bottom in device-independent units.
    public class RMapFitToPositionOptions : RMapCameraChangeOptions
    {
        public int[] Padding { get; set; }
        public double? Heading { get; set; }
        public double? Tilt { get; set; }
    }
}
