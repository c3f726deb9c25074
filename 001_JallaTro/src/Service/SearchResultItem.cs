/*
 * A search result view model wrapping one geocoding feature; it adds no members beyond its base
 * class and the IGeoCodingItem interface.
 */
using Lanvatec.Owin.Common.GeoJSON;
using JallaTro.Data.DTO;
using JallaTro.Localization;
using JallaTro.ViewModels.Item;

namespace JallaTro.Service
{
    public class SearchResultItem : ItemPlainDescriptionViewModel<Feature<GCFeatureProperties>>, IGeoCodingItem
    {
    }
}
