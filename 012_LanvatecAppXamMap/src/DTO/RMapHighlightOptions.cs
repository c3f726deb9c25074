namespace Lanvatec.AppXam.Map.DTO
{
    // Projection of the highlighted geometry; anything but EPSG:4326 is converted.
    public class RMapHighlightOptions
    {
        public string Projection { get; set; }
    }

    public class RMapMarkerHighlightOptions : RMapHighlightOptions
    {
        public string Marker { get; set; }
        public bool Pan { get; set; }
        public bool Animate { get; set; }
    }

    // Color may hold several colors separated by '|', used in turn per line.
    public class RMapLineHighlightOptions : RMapHighlightOptions
    {
        public string Color { get; set; }
        public double Opacity { get; set; }
        public double Width { get; set; }
    }

    public class RMapCircleHighlightOptions : RMapHighlightOptions
    {
    }
}
