namespace Lanvatec.AppXam.Map.DTO
{
    // Properties of the feature collection reported for a tap; MapCoordinate is (lon, lat).
    public class RMapTapProperties
    {
        public RMapUserAction.Types ActionType { get; set; }
        public bool IsCluster { get; set; }
        public (double, double) MapCoordinate { get; set; }
        public Xamarin.Forms.Point ScreenCoordinate { get; set; }
        public double Zoom { get; set; }
    }
}
