/*
 * Kinds of overlay: navigation, event notification, event reporting and map info.
 */
namespace JallaTro.EventAggregatorMessage.Overlay
{
    public enum OverlayType
    {
        Navigation,
        EventNotification,
        ReportEvent,
        MapInfo,
    }
}
