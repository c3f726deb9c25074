/*
 * Converts geocoding GeoJSON features into SearchResultItem objects, copying title, icon and
 * description from each feature's properties and keeping the feature itself as Data.
 */
using System.Collections.Generic;
using System.Linq;
using JallaTro.Data.DTO;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Service
{
    public static class GeoCodingExtensions
    {
        public static List<IGeoCodingItem> ToItemsList(this IEnumerable<Feature<GCFeatureProperties>> fts)
        {
            // The items are built right away into a new list, in input order.
            return fts.Select(x => ToItem(x)).ToList();
        }

        public static IGeoCodingItem ToItem(this Feature<GCFeatureProperties> ft)
        {
            return new SearchResultItem
            {
                Data = ft,
                Title = ft.properties.Title,
                Icon = ft.properties.Icon,
                Description = ft.properties.GetDescription()
            };
        }
    }
}
