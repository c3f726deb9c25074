/*
 * Describes the feature type that an aggregator registers under "burja" and deserializes as a
 * feature collection of Burja items. GetContentEntry casts the raw payload with GetData and makes
 * one ContentEntry per feature. Each entry can be added to favourites and gets point coordinates
 * when the geometry is a Point. GetBadges turns a feature's sunki value into one coloured "km/h"
 * badge, with the colour chosen by GetBadgeColor. Both the colours and DetailViewModelType come
 * from shared static state, so they must be set up before entries or badges are built.
 */
using System;
using System.Collections.Generic;
using JallaTro.Localization;
using JallaTro.Resources;
using NLog;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using Caliburn.Micro;
using Lanvatec.AppXam.Pages;
using Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Forms;
using System.Linq;
using Point = Lanvatec.Owin.Common.GeoJSON.Geometry.Point;

namespace JallaTro.Data.Types
{
    [Aggregator("burja", serializeAsFeatureCollection: false, writeChanges:false, deserializeFromMemoryStream: true, DeserializeType = typeof(FeatureCollection<Burja, FeatureCollectionProperties>))]
    public class Burja : GenericData
    {
        /// <summary>
        /// Resolved from the IoC container on every access rather than cached, so ResourcesManager
        /// must be registered before any colour or badge is requested.
        /// </summary>
        static ResourcesManager _resourcesManager => IoC.Get<ResourcesManager>();
        /// <summary>
        /// Static and shared by all entries; it stays null until assigned and is passed unchanged
        /// into every entry as its detail view model type.
        /// </summary>
        public static Type DetailViewModelType { get; set; }

        /// <summary>
        /// Lower bounds are inclusive: 150 and above is red, 80 up to just under 150 is orange,
        /// below 80 is green. For example, 80 gives orange and 149.9 gives orange.
        /// </summary>
        public static Color GetBadgeColor(double speed)
        {
            if (speed >= 150) return _resourcesManager.ColorRed;
            if (speed >= 80) return _resourcesManager.ColorOrange;
            return _resourcesManager.ColorGreen;
        }

        public static FeatureCollection<Burja, FeatureCollectionProperties> GetData(object data)
        {
            // The as cast yields null for any other payload type, including a collection of a
            // different item type.
            return data as FeatureCollection<Burja, FeatureCollectionProperties>;
        }

        public static IEnumerable<ContentEntry> GetContentEntry(object data)
        {
            var collection = GetData(data);

            // The iterator is lazy; a payload of the wrong type yields an empty sequence instead
            // of throwing.
            if (collection == null) yield break;

            foreach (var feature in collection.features)
            {

                var ret = ContentEntry.FormatEntry(
                    feature.properties.Title, feature, string.Empty,
                    feature.properties.Icon, feature.properties.FallbackIcon, collection.properties.ContentName, feature.properties.Id, feature.properties.NoticeText, feature.properties.NoticeIcon, feature.properties.GetSourceNoticeLink(), feature.properties.ExternalUrl, DetailViewModelType);
                ret.CanAddToFavourites = true;

                // X and Y are set only for Point geometries, taking the first coordinate as X and
                // the second as Y; other geometries leave the defaults from FormatEntry.
                var geometry = feature.geometry as Point;
                if(geometry != null)
                {
                    ret.X = geometry.coordinates.ToArray()[0];
                    ret.Y = geometry.coordinates.ToArray()[1];
                }

                yield return ret;
            }
        }


        public static IList<Badge> GetBadges(Feature<Burja> feature)
        {
            return new List<Badge>()
            {
                new Badge()
                {
                    // A missing sunki is shown as "0 km/h" and, through GetBadgeColor(0), a green
                    // badge.
                    Text = $"{feature.properties.sunki.GetValueOrDefault()} km/h",
                    TextColor = _resourcesManager.SurfaceColor,
                    BackgroundColor = GetBadgeColor(feature.properties.sunki.GetValueOrDefault())
                },
            };
        }

        public override string FallbackIcon => "contentBurja.png";

        public double? sunki { get; set; }
        public double? veter { get; set; }
        public double?[] IconAnchor { get; set; }
    }
}
