using System.Collections.Generic;

namespace Lanvatec.AppXam.Map.DTO.Mapbox
{
    // Root "metadata" of the style: initial view, persistence switches, layer groups, route FCD colors.
    public class MapboxStyleMetadata
    {
        public static string[] DefaultRouteFcdColors => new[] { "#00A651", "#F7941D", "#ED1C24" };

        public bool PersistView { get; set; }
        public bool PersistLayerSettings { get; set; }
        public double[] Center { get; set; }
        public double Zoom { get; set; }
        public double Tilt { get; set; }
        public double Heading { get; set; }
        public IList<MapboxLayerGroupMetadata> Groups { get; set; }
        public string[] RouteFcdColors { get; set; }
    }
}
