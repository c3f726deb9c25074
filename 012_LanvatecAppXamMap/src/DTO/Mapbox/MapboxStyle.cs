using System.Collections.Generic;

namespace Lanvatec.AppXam.Map.DTO.Mapbox
{
    // The parts of a Mapbox GL style JSON that RMapView reads.
    public class MapboxStyle
    {
        public MapboxStyleMetadata Metadata { get; set; }
        public List<MapboxLayer> Layers { get; set; }
    }
}
