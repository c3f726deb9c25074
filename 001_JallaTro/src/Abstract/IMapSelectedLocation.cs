/*
 * Holds the map's selected location as a description item that wraps a geocoding feature, together
 * with a settable legacy user route.
 */
using JallaTro.Data.UserRoute;
using JallaTro.Data.DTO;
using JallaTro.Data.DTO.MapEvents;
using JallaTro.ViewModels.Item;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Abstract
{
    public interface IMapSelectedLocation
    {
        public ItemDescriptionViewModel<Feature<GCFeatureProperties>> MapSelectedLocation { get; set; }

        public UserRouteLegacy UserRoute { get; set; }
    }
}
