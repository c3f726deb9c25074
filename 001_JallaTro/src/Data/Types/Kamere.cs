/*
 * Defines the camera feature type registered under "kamere" and builds two views of the same
 * collection. GetContentGroupEntry groups features by Region and yields one entry per region,
 * built from the first feature of the group. That entry uses the region as both title and id,
 * GroupIcon as its icon, GroupViewModelType as its view model and a row span of 2. GetContentEntry
 * yields one entry per camera with its remote image, favourites enabled, point coordinates and,
 * when present, the collection's crs name as projection. The two static view model types are set
 * from outside and are shared by all entries.
 */
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JallaTro.Data.Types
{
    [Aggregator("kamere", serializeAsFeatureCollection: false, writeChanges:false, deserializeFromMemoryStream:true, DeserializeType = typeof(FeatureCollection<Kamere, FeatureCollectionProperties>))]
    public class Kamere : GenericData
    {
        public static Type GroupViewModelType { get; set; }

        public static Type DetailViewModelType { get; set; }

        public static FeatureCollection<Kamere, FeatureCollectionProperties> GetData(object data)
        {
            return data as FeatureCollection<Kamere, FeatureCollectionProperties>;
        }

        public static IEnumerable<ContentEntry> GetContentGroupEntry(object data)
        {
            var collection = GetData(data);

            if (collection == null) yield break;

            // GroupBy keeps first-appearance order and allows a null Region as its own key, so
            // cameras without a region form one group with a null title and id.
            foreach (var group in collection.features.GroupBy(x => x.properties.Region))
            {
                // Every group holds at least one element, so FirstOrDefault never returns null
                // here. The whole group is represented by this one feature's notice, link and
                // fallback icon.
                var first = group.FirstOrDefault();
                var ret = ContentEntry.FormatEntry(
                    first.properties.Region, first, string.Empty,
                    first.properties.GroupIcon, first.properties.FallbackIcon, "kamereGroup", first.properties.Region, first.properties.NoticeText, first.properties.NoticeIcon, first.properties.GetSourceNoticeLink(), first.properties.ExternalUrl, GroupViewModelType);
                // Group tiles span two rows, unlike the default entries built by GetContentEntry.
                ret.RowSpan = 2;

                yield return ret;
            }
        }


        public static IEnumerable<ContentEntry> GetContentEntry(object data)
        {
            var collection = GetData(data);

            if (collection == null) yield break;

            foreach (var feature in collection.features)
            {
                var ret = ContentEntry.FormatEntry(
                    feature.properties.Title, feature, feature.properties.Description,
                    feature.properties.Icon, feature.properties.FallbackIcon, feature.properties.ContentName, feature.properties.Id, feature.properties.NoticeText, feature.properties.NoticeIcon, feature.properties.GetSourceNoticeLink(), feature.properties.ExternalUrl, DetailViewModelType);
                // Besides the common fields, each camera entry carries its remote image path and
                // can be favourited.
                ret.ImagePathRemote = feature.properties.Image;
                ret.CanAddToFavourites = true;
                var geometry = feature.geometry as Point;
                if (geometry != null)
                {
                    ret.X = geometry.coordinates.ToArray()[0];
                    ret.Y = geometry.coordinates.ToArray()[1];

                    // The collection's crs name replaces the projection only when crs, its
                    // properties and a non-blank name all exist.
                    if (collection.crs != null && collection.crs.properties != null && !string.IsNullOrWhiteSpace(collection.crs.properties.name))
                    {
                        ret.Projection = collection.crs.properties.name;
                    }

                }

                yield return ret;
            }
        }

        public override string FallbackIcon => "icons_contentKamere.png";

        public string Region { get; set; }
        public string GroupId { get; set; }

        public string GroupIcon { get; set; }
        
    }
}
