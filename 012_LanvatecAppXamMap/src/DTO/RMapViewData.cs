/*
 * Carries a camera state as plain settable values: a center coordinate list, zoom, tilt and
 * heading.
 */
using System.Collections.Generic;

namespace Lanvatec.AppXam.Map.DTO
{
    // Camera state; Center is [lon, lat].
    public class RMapViewData
    {
        public IList<double> Center { get; set; }
        public double Zoom { get; set; }
        public double Tilt { get; set; }
        public double Heading { get; set; }
    }
}
