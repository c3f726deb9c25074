/*
 * Supplies the base properties and helpers shared by every feature type, along with a fallback
 * content-entry builder for untyped collections. GetGenericContentEntry builds entries from a
 * collection of GenericData and resolves the projection from raw crs JSON found among the
 * extension data. GetSourceNoticeLink, which subclasses pass into their entries, picks a link for
 * the current platform. Delay formats DelaySeconds for display. GetNotificationType,
 * GetNotificationImage and GetNotificationPriority derive a notification's kind, picture and
 * priority from Icon, PrioritetaVal, DangerDist and IsRoadClosed. Any JSON keys without a matching
 * property are kept in AdditionalData.
 */
using JallaTro.Data.DTO;
using JallaTro.Data.DTO.ServiceArea;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Xamarin.Forms;
using Point = Lanvatec.Owin.Common.GeoJSON.Geometry.Point;

namespace JallaTro.Data.Types
{
    public class GenericData
    {
        public GenericData()
        {
            // Initialized here so JsonExtensionData always has a non-null dictionary to collect
            // unmapped JSON keys into, and so lookups on it never meet null.
            AdditionalData = new Dictionary<string, JToken>();

        }

        public static IEnumerable<ContentEntry> GetGenericContentEntry(object data)
        {
            // Stays null, so entries built here never name a detail view model.
            Type detailViewModelType = null;
            var collection = data as FeatureCollection<GenericData, FeatureCollectionProperties>;
            
            if (collection == null) yield break;

            foreach (var feature in collection.features)
            {
                var ret = ContentEntry.FormatEntry(
                    feature.properties.Title, feature, feature.properties.Description,
                    feature.properties.Icon, feature.properties.FallbackIcon, feature.properties.ContentName, feature.properties.Id, feature.properties.NoticeText, feature.properties.NoticeIcon, feature.properties.GetSourceNoticeLink(), feature.properties.ExternalUrl, detailViewModelType, odsek: feature.properties.Odsek, stacionaza: feature.properties.Stacionaza, smer: feature.properties.SmerStacionaza);
                ret.ImagePathRemote = feature.properties.Image;

                var geometry = feature.geometry as Point;
                if (geometry != null)
                {
                    ret.X = geometry.coordinates.ToArray()[0];
                    ret.Y = geometry.coordinates.ToArray()[1];

                    // The projection is resolved in order: the collection's crs name first, then
                    // the feature's own crs name overrides it. The null-coalescing keeps the
                    // earlier value when a crs has no properties or name.
                    if (collection.AdditionalData.ContainsKey("crs"))
                    {
                        ret.Projection = (string)collection.AdditionalData["crs"]?["properties"]?["name"] ?? ret.Projection;
                    }
                    if (feature.AdditionalData.ContainsKey("crs"))
                    {
                        ret.Projection = (string)feature.AdditionalData["crs"]?["properties"]?["name"] ?? ret.Projection;
                    }

                    // When neither crs gives a name, the entry falls back to EPSG:4326, i.e. plain
                    // longitude/latitude.
                    if (string.IsNullOrWhiteSpace(ret.Projection))
                    {
                        ret.Projection = "EPSG:4326";
                    }
                }

                yield return ret;
            }
        }

        /// <summary>
        /// A platform-specific link wins only on its own platform and only when it is non-blank; in
        /// every other case NoticeLink is returned, which may be null.
        /// </summary>
        protected string GetSourceNoticeLink()
        {
            if (Device.RuntimePlatform == "Android" && !string.IsNullOrWhiteSpace(NoticeLinkAndroid))
            {
                return NoticeLinkAndroid;
            }

            if (Device.RuntimePlatform == "iOS" && !string.IsNullOrWhiteSpace(NoticeLinkIOS))
            {
                return NoticeLinkIOS;
            }

            return NoticeLink;
        }

        public string Title { get; set; }

        public string Description { get; set; }

        public string Icon { get; set; }

        public virtual string FallbackIcon => "icons_contentDogodki.png";

        public string Id { get; set; }

        public string ContentName { get; set; }

        public string Image { get; set; }

        public string NoticeText { get; set; }
        public string NoticeIcon { get; set; }
        public string NoticeLink { get; set; }
        public string NoticeLinkIOS { get; set; }
        public string NoticeLinkAndroid { get; set; }
        public string ExternalUrl { get; set; }

        public string Odsek { get; set; }
        public double? Stacionaza { get; set; }
        public int? SmerStacionaza { get; set; }


        [JsonExtensionData]
        public IDictionary<string, JToken> AdditionalData { get; set; }
        [AggregatorAttributeMapIgnore]
        public ServiceAreaFC ServiceArea { get; set; }

        public string LinearFragments { get; set; }

        public bool? IsRoadClosed { get; set; }
        public string VzrokShortName { get; set; }
        public long? DelaySeconds { get; set; }
         [AggregatorAttributeMapIgnore]
         [IgnoreDataMember]
        public string Delay 
        {
            get
            {
                // Null, zero or negative delays show nothing.
                if (DelaySeconds is null || DelaySeconds <= 0) return string.Empty;
                
                if (DelaySeconds < 60) return $"+{DelaySeconds} s";
                
                // Math.Round uses banker's rounding by default, so 90 s (1.5) becomes "+2 min",
                // 150 s (2.5) becomes "+2 min", and 3599 s becomes "+60 min".
                if (DelaySeconds < 3600) return $"+{Math.Round(DelaySeconds.Value / 60d)} min";

                // For example, 5400 s is 1.5 h and shows "+2 h"; 9000 s is 2.5 h and also shows
                // "+2 h".
                return $"+{Math.Round(DelaySeconds.Value / 3600d)} h";
            }
        }

        public string GetNotificationType()
        {
            // Takes the file name without extension: for "img/delo.png" the first Substring gives
            // "img/delo", and cutting after the last '/' gives "delo". Icon must be non-null and
            // contain a '.', or Substring throws.
            return Icon.Substring(0, Icon.LastIndexOf('.')).Substring(Icon.LastIndexOf('/')+1);
        }

        public string GetNotificationImage()
        {
            // Any type not listed, including an unrecognised icon name, maps to the generic
            // big_ovira_W.png.
            switch (GetNotificationType())
            {
                case "delo":
                    return "big_delo_W.png";
                case "zastoj":
                    return "big_kolona_W.png";
                case "nesreca":
                    return "big_nesreca_W.png";
                case "poledica":
                    return "big_spolzko_W.png";
                default:
                    return "big_ovira_W.png";
            }
        }

        public int? PrioritetaVal { get; set; } = null;
        public double? DangerDist { get; set; } = null;

        public ServiceAreaPriorityEnum GetNotificationPriority(double dist)
        {
            // Lifted comparisons: a null PrioritetaVal makes this test false, so it takes the else
            // branch. A null DangerDist makes dist < DangerDist false, giving Warning.
            if (PrioritetaVal <= 0)
            {
                // For example, with DangerDist 500, a dist of 300 gives Danger and 700 gives
                // Warning.
                return dist < DangerDist ? ServiceAreaPriorityEnum.Danger : ServiceAreaPriorityEnum.Warning;
            } 
            else
            {
                // Positive priorities give Danger only when IsRoadClosed is exactly true; false or
                // null gives Info.
                return IsRoadClosed == true ? ServiceAreaPriorityEnum.Danger : ServiceAreaPriorityEnum.Info;
            }
        }
        
        
    }
}
