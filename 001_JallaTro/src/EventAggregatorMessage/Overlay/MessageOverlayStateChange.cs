/*
 * Message moving one overlay to a new ExtendableViewState, both set at construction.
 */
using Lanvatec.AppXam.Controls.Data;

namespace JallaTro.EventAggregatorMessage.Overlay
{
    public class MessageOverlayStateChange
    {
        public OverlayType Overlay { get; set; }
        public ExtendableViewState State { get; set; }

        public MessageOverlayStateChange(OverlayType overlay, ExtendableViewState state)
        {
            Overlay = overlay;
            State = state;
        }
    }
}
