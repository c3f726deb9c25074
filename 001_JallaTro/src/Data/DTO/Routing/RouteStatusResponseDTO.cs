using System;
using System.Collections.Generic;
using System.Linq;
using JallaTro.ViewModels;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Data.DTO.Routing
{
    /// <summary>
    /// Travel-time status of a posted route: totals to the end and per-segment times, applied as
    /// colours to the route.
    /// </summary>
    public class RouteStatusResponseDTO
    {
        /// <summary>Server id of the posted route, for later status reads.</summary>
        public string RouteId { get; set; }
        public DateTimeOffset LocalTs { get; set; }
        public double RealToEndTTMs { get; set; }
        public double OptimalToEndTTMs { get; set; }
        public string TravelTimeStatus { get; set; }
        /// <summary>Real and optimal time of each route segment, indexed by the running segment id.</summary>
        public double[] SegmentRealTTMs { get; set; } = new double[0];
        public double[] SegmentOptimalTTMs { get; set; } = new double[0];

        /// <summary>0 normal, 1 warning (real over 1.25 × optimal), 2 critical (over 1.75 ×); -1 when unknown.</summary>
        public static int GetRouteSegmentColorValue(double realTTMs, double optimalTTMs)
        {
            if (optimalTTMs <= 0 || realTTMs <= 0) return -1;
            var ratio = realTTMs / optimalTTMs;
            return ratio > 1.75 ? 2 : ratio > 1.25 ? 1 : 0;
        }

        /// <summary>Hex colour for a segment value; unknown is the route's own colour when navigating, grey otherwise.</summary>
        public static string GetNaPotiRouteColor(int value, bool navigation)
        {
            switch (value)
            {
                case 0: return "#2E7D32";
                case 1: return "#F57C00";
                case 2: return "#C62828";
                default: return navigation ? "#1565C0" : "#9E9E9E";
            }
        }

        /// <summary>
        /// Colours each segment of the route from this status. With fromSegment only the segments from segmentId on
        /// are coloured, so the part already driven stays plain.
        /// </summary>
        public RouteStatusResponseDTOApplied Apply(RoutingNewFeatureCollection routing, int segmentId, bool fromSegment)
        {
            var applied = new RouteStatusResponseDTOApplied();
            int k = 0;
            foreach (var ft in routing.features)
            {
                var p = ft.properties;
                int n = Math.Max(1, p.SegmentIds.Length);
                double real = 0, optimal = 0;
                for (int i = 0; i < n; i++, k++)
                {
                    if (fromSegment && k < segmentId) continue;
                    double r = k < SegmentRealTTMs.Length ? SegmentRealTTMs[k] : 0, o = k < SegmentOptimalTTMs.Length ? SegmentOptimalTTMs[k] : 0;
                    real += r; optimal += o;
                    float span = (float)(p.RouteFractionTo - p.RouteFractionFrom) / n;
                    applied.TimelineColorData.Add(new NaPotiTimelineColorData
                    {
                        Start = (float)p.RouteFractionFrom + i * span,
                        Length = span,
                        Color = Xamarin.Forms.Color.FromHex(GetNaPotiRouteColor(GetRouteSegmentColorValue(r, o), true))
                    });
                }
                if (optimal > 0)
                    applied.FCDOverlay.Add(new Feature<RoutingFCDProperties>(new RoutingFCDProperties
                    {
                        Color = GetNaPotiRouteColor(GetRouteSegmentColorValue(real, optimal), true),
                        RealTTMs = real,
                        OptimalTTMs = optimal
                    }) { geometry = ft.geometry, crs = ft.crs });
            }
            return applied;
        }
    }

    public class RouteStatusResponseDTOApplied
    {
        public List<NaPotiTimelineColorData> TimelineColorData { get; set; } = new List<NaPotiTimelineColorData>();
        public IList<Feature<RoutingFCDProperties>> FCDOverlay { get; set; } = new List<Feature<RoutingFCDProperties>>();
    }
}
