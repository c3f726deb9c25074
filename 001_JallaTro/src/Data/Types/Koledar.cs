/*
 * Calendar feature type registered under "koledar" and deserialized as a feature collection.
 * Besides the GenericData fields it carries start and end times, an all-day flag, morning and
 * afternoon status and text, two notes and a nested KoledarData item. No content-entry builder is
 * defined here.
 */
using System;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;

namespace JallaTro.Data.Types
{
    [Aggregator("koledar", serializeAsFeatureCollection: false, writeChanges: false, deserializeFromMemoryStream:true, DeserializeType = typeof(FeatureCollection<Koledar, FeatureCollectionProperties>))]
    public class Koledar : GenericData
    {

        public DateTime? startTime { get; set; }
        public DateTime? endTime { get; set; }
        public string calendarItemClass { get; set; }
        public KoledarData AmebisItem { get; set; }
        public bool? allDay { get; set; }
        public string statusMorning { get; set; }
        public string statusAfternoon { get; set; }

        public string opomba { get; set; }
        public string opomba2 { get; set; }

        public string textMorning { get; set; }
        public string textAfternoon { get; set; }
    }
}
