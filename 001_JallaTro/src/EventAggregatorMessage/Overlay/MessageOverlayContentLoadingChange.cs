/*
 * Message switching the loading indicator of one overlay on or off.
 */
namespace JallaTro.EventAggregatorMessage.Overlay
{
    public class MessageOverlayContentLoadingChange
    {
        public OverlayType Overlay { get; set; }
        public bool IsLoading { get; set; }

        public MessageOverlayContentLoadingChange(OverlayType overlay, bool isLoading)
        {
            Overlay = overlay;
            IsLoading = isLoading;
        }
    }
}
