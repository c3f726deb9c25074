/*
 * Message changing an overlay's height; Height may be left null.
 */
namespace JallaTro.EventAggregatorMessage.Overlay
{
    public class MessageOverlayPositionChange
    {
        public OverlayType Overlay { get; set; }
        public double? Height { get; set; }
    }
}
