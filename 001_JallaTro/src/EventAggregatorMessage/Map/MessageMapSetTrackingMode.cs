/*
 * Message setting the map's user tracking mode, fixed at construction but settable afterwards.
 */
using Lanvatec.AppXam.Map.DTO;

namespace JallaTro.EventAggregatorMessage.Map
{
    public class MessageMapSetTrackingMode
    {
        public RMapUserTrackingMode Mode { get; set; }

        public MessageMapSetTrackingMode(RMapUserTrackingMode mode)
        {
            Mode = mode;
        }
    }
}
