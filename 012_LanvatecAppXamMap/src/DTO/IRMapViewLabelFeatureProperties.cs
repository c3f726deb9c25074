namespace Lanvatec.AppXam.Map.DTO
{
    // Properties of a route label feature.
    public interface IRMapViewLabelFeatureProperties
    {
        int SortKey { get; set; }
        string ContentName { get; set; }
    }
}
