/*
 * A style layer entry: its Id and its metadata block.
 */
namespace Lanvatec.AppXam.Map.DTO.Mapbox
{
    public class MapboxLayer
    {
        public string Id { get; set; }
        public MapboxLayerMetadata Metadata { get; set; }
    }
}
