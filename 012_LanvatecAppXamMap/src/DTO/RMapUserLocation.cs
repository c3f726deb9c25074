/*
 * Holds one user location fix: a timestamp plus coordinates, which start non-null.
 */
using System;

namespace Lanvatec.AppXam.Map.DTO
{
    public class RMapUserLocation
    {
        public DateTime Time { get; set; }
        public RMapUserLocationCoordinates Coordinates { get; set; } = new RMapUserLocationCoordinates();
    }
}
