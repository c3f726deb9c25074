/*
 * Feature properties registered under the potovalnicasi data type and deserialized as a feature
 * collection of themselves. GetContentEntry turns each feature into a content entry with a row
 * span of two that can be added to favourites. GetBadge builds a badge from a feature's
 * ActualDescription and colours it according to its Status string. Colours come from the
 * ResourcesManager, which is resolved through IoC on each access.
 */
using Lanvatec.AppXam.Aggregators.PublishTypes;
using JallaTro.Resources;
using JallaTro.Localization;
using JallaTro.Localization.Manager;
using JallaTro.Data.Types.Content;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Caliburn.Micro;
using System.Runtime.Serialization;

namespace JallaTro.Data.Types
{
    [Aggregator(dataType: "potovalnicasi", isCached: false, dbSave: false, report: true, DeserializeType = typeof(FeatureCollection<PotovalniCasi, FeatureCollectionProperties>))]
    public class PotovalniCasi : GenericData
    {
        /// <summary>
        /// Looked up from IoC on every read rather than stored.
        /// </summary>
        private static ResourcesManager _resourcesManager
        {
            get { return IoC.Get<ResourcesManager>(); }
        }

        /// <summary>
        /// Detail view type handed to every entry; new hides the base member, so this class's copy
        /// must be set.
        /// </summary>
        public static new Type DetailViewModelType
        {
            get;
            set;
        }

        public string SideContent { get; set; }

        public bool? daDisableLinks { get; set; }
        

        public int? Actual { get; set; }

        public string ActualDescription { get; set; }
        public string DelayDescription { get; set; }

        public int? TrendStatus { get; set; }

        /// <summary>
        /// Compares case-sensitively: "warning" gives orange and "critical" gives red. Any other
        /// value, e.g. "Warning", falls through to green.
        /// </summary>
        static Color GetBadgeColor(string color)
        {
            if (color.Equals("warning"))
            {
                return _resourcesManager.ColorOrange;
            }
            else if (color.Equals("critical"))
            {
                return _resourcesManager.ColorRed;
            }
            else
            {
                return _resourcesManager.ColorGreen;
            }
        }

        public static FeatureCollection<PotovalniCasi, FeatureCollectionProperties> GetData(object data)
        {
            return data as FeatureCollection<PotovalniCasi, FeatureCollectionProperties>;
        }

        public static IEnumerable<ContentEntry> GetContentEntry(object data)
        {
            var collection = PotovalniCasi.GetData(data);

            // Wrong-typed input yields no entries; otherwise each feature yields exactly one
            // entry.
            if (collection != null)
                foreach (var feature in collection.features)
                {
                    var en = ContentEntry.FormatEntry(
                            title: feature.properties.Title,
                            data: feature,
                            description: feature.properties.Description,
                            icon: feature.properties.Icon,
                            fallbackIcon: feature.properties.FallbackIcon,
                            contentType: "potovalnicasi",
                            id: feature.properties.Id,
                            noticeText: feature.properties.NoticeText,
                            noticeIcon: feature.properties.NoticeIcon,
                            noticeLink: feature.properties.GetSourceNoticeLink(),
                            externalUrl: feature.properties.ExternalUrl,
                            detailViewType: DetailViewModelType
                        );
                    // Every entry from this type gets a row span of two.
                    en.RowSpan = 2;
					en.CanAddToFavourites = true;
                    yield return en;
                }
        }

        public string Status { get; set; }

        /// <summary>
        /// The DataMember attribute gives this member the serialized name Delay; being a
        /// non-nullable long, it defaults to 0.
        /// </summary>
        [DataMember(Name = "Delay")]
        public long DelayMili { get; set; }

        public static Badge GetBadge(Feature<PotovalniCasi> feature)
        {
            // The text comes from ActualDescription on the surface colour, and the background
            // follows Status through GetBadgeColor.
            return new Badge()
            {
                Text = feature.properties.ActualDescription,
                TextColor = _resourcesManager.SurfaceColor,
                BackgroundColor = GetBadgeColor(feature.properties.Status)
            };
        }
    }
}
