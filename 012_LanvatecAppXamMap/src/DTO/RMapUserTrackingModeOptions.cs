/*
 * Optional bearing and zoom passed along with SetUserTrackingMode.
 */
namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapUserTrackingModeOptions
    {
        public double? Bearing { get; set; }
        public double? Zoom { get; set; }
    }
}
