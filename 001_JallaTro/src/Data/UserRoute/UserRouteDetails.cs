/*
 * Plain property containers that describe a computed route and the objects placed on it. They
 * cover per-segment lengths and travel times, path descriptions, geometry pieces with road-section
 * and along-route positions, route items, and notification settings. Apart from
 * UserRouteDataProperty, the types contain no logic, only settable properties and empty
 * constructors.
 */
using System;
using System.Collections.Generic;
using JallaTro.Data.DTO;

namespace JallaTro.Data.UserRoute
{
    public class UserRouteDetails
    {
        public string ContentName { get; set; }
        public string Language { get; set; }
        public string[] LineStrings { get; set; }
        public double[] RouteLengths { get; set; }
        public double[] TravelTimes { get; set; }

        public List<PathDescription> PathDescription { get; set; }
        public List<PathGeometryDescription> PathGeometryDescription { get; set; }
        public List<Item> Items { get; set; }
        public double RouteLength { get; set; }
        public double TravelTime { get; set; }
        public List<double> TotalCost { get; set; }
        public List<string> RoadCategories { get; set; }
        public DateTime? Timestamp { get; set; }
        public int RoutingVersion { get; set; }
        public string TravelTimeStr { get; set; }

        public UserRouteDetails()
        {
        }
    }

    public class UserRouteDataProperty : GCFeatureProperties
    {
        public double routeIdx { get; set; }
        public string Ionicon { get; set; }

        public UserRouteDataProperty()
        { }

        /// <summary>
        /// Builds route point properties from a generic feature by copying the base fields one by
        /// one. routeIdx and Ionicon are not set here and keep their defaults (0 and null).
        /// </summary>
        public UserRouteDataProperty(GCFeatureProperties gc)
        {
            // baza
            Title = gc.Title;
            // Description is taken through GetDescription() rather than copied from a property, so
            // any processing that method applies is carried into the copy.
            Description = gc.GetDescription();
            Icon = gc.Icon;
            Id = gc.Id;
            ContentName = gc.ContentName;
            IconAnchor = gc.IconAnchor;
            IsFromXY = gc.IsFromXY;

            // The road location fields (Odsek, Stacionaza, Cesta, Ad) are copied as well, so the
            // point keeps its position on the road network.
            Odsek = gc.Odsek;
            Stacionaza = gc.Stacionaza;
            Cesta = gc.Cesta;
            Ad = gc.Ad;
        }
    }

    /// <summary>
    /// Each geometry piece carries two position pairs. StacionazaStart/Stop are positions on the
    /// road section named by Odsek, while RouteStacionazaStart/Stop are positions along the whole
    /// route. WKT holds the piece's geometry as Well-Known Text.
    /// </summary>
    public class PathGeometryDescription
    {
        public string Odsek { get; set; }
        public double StacionazaStart { get; set; }
        public double StacionazaStop { get; set; }
        public double RouteStacionazaStart { get; set; }
        public double RouteStacionazaStop { get; set; }
        public string WKT { get; set; }
        public int Direction { get; set; }

        public PathGeometryDescription()
        { }
    }

    public class PathDescription
    {
        public string Title { get; set; }
        public string Description { get; set; }

        public string Type { get; set; }
        public string Icon { get; set; }

        public string Odsek { get; set; }
        public double Stacionaza { get; set; }
        public double X { get; set; }
        public double Y { get; set; }
        public string Id { get; set; }

        /// <summary>
        /// RouteStacionaza and RouteTime place this description along the route. RouteTimeStr holds
        /// a text form of the time.
        /// </summary>
        public double RouteStacionaza { get; set; }
        public double RouteTime { get; set; }
        public string RouteTimeStr { get; set; }

        public PathDescription()
        { }
    }

    public class Item
    {
        public string Id { get; set; }
        public ItemData Data { get; set; }
        public string Odsek { get; set; }
        public double Stacionaza { get; set; }
        public string RoutingType { get; set; }

        public Item()
        { }
    }

    public class ItemData
    {
        public double RouteStacionaza { get; set; }
    }

    /// <summary>
    /// The notification window is given by two whole-second values and a NotificationDay value for
    /// the days.
    /// </summary>
    public class Notification
    {
        public int StartSeconds { get; set; }
        public int StopSeconds { get; set; }
        public NotificationDay Days { get; set; }

        public Notification()
        { }
    }
}
