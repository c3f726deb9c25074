/*
 * Description item whose Data is a geocoding feature, declared directly here instead of through
 * IItem<T>.
 */
using JallaTro.Abstract;
using JallaTro.Data.DTO;
using JallaTro.Data.DTO.MapEvents;
using Lanvatec.Owin.Common.GeoJSON;

namespace JallaTro.Service
{
	public interface IGeoCodingItem : IItemDescription
    {
        public Feature<GCFeatureProperties> Data { get; set; }
    }
}
