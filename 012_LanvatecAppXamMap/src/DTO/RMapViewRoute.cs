/*
 * Groups the GeoJSON data of one route: feature collections for the line, way points and events, a
 * plain feature list for FCD, and one label feature typed by IRMapViewLabelFeatureProperties.
 */
using System.Collections.Generic;
using Lanvatec.Owin.Common.GeoJSON;

namespace Lanvatec.AppXam.Map.DTO
{
    // One route for RMapView.ShowRoutes.
    public class RMapViewRoute
    {
        public FeatureCollection<object, object> Line { get; set; }
        public List<Feature<object>> FCD { get; set; }
        public FeatureCollection<object, object> WayPoints { get; set; }
        public FeatureCollection<object, object> Events { get; set; }
        public Feature<IRMapViewLabelFeatureProperties> Label { get; set; }
    }
}
