/*
 * Registers road-works features under "delo" as a feature collection of Delo. Delo inherits every
 * property of Dogodki, but its static GetData, GetContentEntry and DetailViewModelType are its
 * own, so setting Dogodki's view model type does not affect these entries. GetContentEntry mirrors
 * the Dogodki version but passes the fixed content name "delo" and leaves the description
 * line-break mode at its default. A projection is copied from the collection's crs name only for
 * Point features and only when that name is present.
 */
using System;
using System.Collections.Generic;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using System.Linq;
using JallaTro.Data.DTO;

namespace JallaTro.Data.Types
{
    [Aggregator("delo", serializeAsFeatureCollection: false, writeChanges: false, deserializeFromMemoryStream: true, DeserializeType = typeof(FeatureCollection<Delo, FeatureCollectionProperties>))]
    public class Delo : Dogodki
    {
        public static Type DetailViewModelType { get; set; }

        public static FeatureCollection<Delo, FeatureCollectionProperties> GetData(object data)
        {
            return data as FeatureCollection<Delo, FeatureCollectionProperties>;
        }

        public static IEnumerable<ContentEntry> GetContentEntry(object data)
        {
            var collection = GetData(data);

            if (collection == null) yield break;

            foreach (var feature in collection.features)
            {
                var ret = ContentEntry.FormatEntry(
                    feature.properties.Title, feature, feature.properties.Description,
                    feature.properties.Icon, feature.properties.FallbackIcon, "delo", feature.properties.Id, feature.properties.NoticeText, feature.properties.NoticeIcon, feature.properties.GetSourceNoticeLink(), feature.properties.ExternalUrl, DetailViewModelType, feature.properties.AdditionalInfoUrl);

                // Only Point geometries give coordinates: index 0 becomes X and index 1 becomes Y.
                var geometry = feature.geometry as Point;
                if (geometry != null)
                {
                    ret.X = geometry.coordinates.ToArray()[0];
                    ret.Y = geometry.coordinates.ToArray()[1];

                    // All three checks must pass (crs, its properties and a non-blank name);
                    // otherwise Projection keeps whatever FormatEntry assigned.
                    if (collection.crs != null && collection.crs.properties != null && !string.IsNullOrWhiteSpace(collection.crs.properties.name))
                    {
                        ret.Projection = collection.crs.properties.name;
                    }
                }

                yield return ret;
            }
        }

        public override string FallbackIcon => "icons_contentDelo.png";
    }
}
