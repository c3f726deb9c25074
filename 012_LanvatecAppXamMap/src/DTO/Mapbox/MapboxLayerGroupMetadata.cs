namespace Lanvatec.AppXam.Map.DTO.Mapbox
{
    // A named group of layers shown or hidden together; UIVisible groups get a switch in settings.
    public class MapboxLayerGroupMetadata
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public bool Visible { get; set; }
        public bool UIVisible { get; set; }
    }
}
