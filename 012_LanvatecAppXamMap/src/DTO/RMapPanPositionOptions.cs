/*
 * Camera change options for a pan: an optional relative center plus nullable heading, tilt and
 * zoom.
 */
namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapPanPositionOptions : RMapCameraChangeOptions
    {
        public RMapCameraRelativeCenter Center { get; set; }
        public double? Heading { get; set; }
        public double? Tilt { get; set; }
        public double? Zoom { get; set; }
    }
}
