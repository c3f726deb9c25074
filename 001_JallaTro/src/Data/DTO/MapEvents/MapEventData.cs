/*
 * Plain data carriers for map events: event details for notifications, a wrapper message, a list
 * of segments on an event, a bindable report item for the report picker, and the report sent to
 * the hub. Only `MapEventReportItem` raises change notifications, and only for `Opacity`.
 */
using System;
using System.Collections.Generic;
using JallaTro.Data.DTO.ServiceArea;
using JallaTro.Service;
using Xamarin.Forms;

namespace JallaTro.Data.DTO.MapEvents
{
    public class MapEventData
    {
        public string EventId { get; set; }
        public bool OnEvent { get; set; }
        public ServiceAreaPriorityEnum Priority { get; set; }
        /// <summary>
        /// Nullable, so an unknown distance stays distinct from zero.
        /// </summary>
        public double? Distance { get; set; }
        public string Delay { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string UiIcon { get; set; }
        public string LocationString { get; set; }
        public bool IsRoadClosed { get; set; }
        public bool NavigationActive { get; set; }
        public uint? NotificationDuration { get; set; }
        public string SoundUrl { get; set; }
        public string ContentName { get; set; }
        public string ViewContext { get; set; }
    }

    public class MapEventMessage
    {
        public MapEventData EventData { get; set; }
    }

    public class MapEventList
    {
        /// <summary>
        /// Starts as an empty list, so readers need not check for null unless it is set to null.
        /// </summary>
        public List<MapEventService.SegmentsFromCurrentLocation> EventSegmentsOnEvent { get; set; } = new List<MapEventService.SegmentsFromCurrentLocation>();
    }

    public class MapEventReportItem : Caliburn.Micro.PropertyChangedBase
    {
        public MapEventReportItem(string title, double opacity, string iconLight, string iconDark, string type)
        {
            Title = title;
            // Writes the backing field directly, so construction raises no `PropertyChanged`.
            this.opacity = opacity;
            IconLightMode = iconLight;
            IconDarkMode = iconDark;
            Type = type;
        }

        public string Title { get; }
        public string Type { get; }
        /// <summary>
        /// Paths from the constructor's strings become `FileImageSource` through the Xamarin.Forms
        /// implicit string conversion.
        /// </summary>
        public FileImageSource IconLightMode { get; }
        public FileImageSource IconDarkMode { get; }

        private double opacity;
        public double Opacity
        {
            get => opacity;
            // The Caliburn `Set` assigns the field and notifies listeners only when the value
            // differs.
            set => Set(ref opacity, value);
        }
    }

    /// <summary>A user's event report as sent to the reports hub; Direction is Mine (0) or Opposite (1).</summary>
    public class MapEventReportMessage : SignalRMessage
    {
        public string Type { get; set; }
        public int Direction { get; set; }
        public double Longitude { get; set; }
        public double Latitude { get; set; }
        public double Bearing { get; set; }
        public double Speed { get; set; }
        public DateTimeOffset LocationTime { get; set; }
    }
}
