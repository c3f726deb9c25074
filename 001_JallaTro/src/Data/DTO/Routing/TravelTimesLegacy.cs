using System.Collections.Generic;

namespace JallaTro.Data.DTO.Routing
{
    /// <summary>
    /// A saved route's remaining waypoints, posted to TravelTimesCustomUrl for their travel time.
    /// </summary>
    public class TravelTimesLegacyRequest
    {
        public List<TravelTimesLegacyPoint> Points { get; set; } = new List<TravelTimesLegacyPoint>();
    }

    public class TravelTimesLegacyPoint
    {
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class TravelTimeRequestPoint : TravelTimesLegacyPoint
    {
    }

    /// <summary>Times in seconds; Status is "normal", "warning" or "critical".</summary>
    public class TravelTimesLegacyResponse
    {
        public double? RealTime { get; set; }
        public double? OptimalTime { get; set; }
        public string Status { get; set; }
    }
}
