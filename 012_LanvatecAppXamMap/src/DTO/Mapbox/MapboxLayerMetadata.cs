namespace Lanvatec.AppXam.Map.DTO.Mapbox
{
    // Layer "metadata": its group and whether taps identify its features.
    public class MapboxLayerMetadata
    {
        public string GroupId { get; set; }
        public bool IncludeInIdentify { get; set; }
    }
}
