using System.Collections.Generic;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Data.DTO.ServiceArea
{
    /// <summary>
    /// An event's service areas: polygons around the road leading to (or along) the event, with the
    /// road line through each. The collection's properties describe the event's area as a whole
    /// (its Direction wins over the event's own).
    /// </summary>
    public class ServiceAreaFC : FeatureCollection<ServiceAreaProperties, ServiceAreaProperties>
    {
    }

    /// <summary>
    /// Direction 1 or -1 is the driving direction the area serves (0 both). Line is the road through the area in
    /// driving order (longitude, latitude), running from chainage FromStac to ToStac, which lie FromLength and
    /// ToLength metres from the area's start; TotalLength is the length to the end of the area's reach (the event
    /// start for an approach area, the event end for an OnEvent area).
    /// </summary>
    public class ServiceAreaProperties
    {
        public int? Direction { get; set; }
        public bool OnEvent { get; set; }
        public double FromStac { get; set; }
        public double ToStac { get; set; }
        public double FromLength { get; set; }
        public double ToLength { get; set; }
        public double TotalLength { get; set; }
        public List<double[]> Line { get; set; } = new List<double[]>();
    }
}
