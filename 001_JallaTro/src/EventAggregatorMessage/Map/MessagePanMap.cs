/*
 * Message asking the map to pan to a position with given options.
 */
using Lanvatec.AppXam.Map.DTO;

namespace JallaTro.EventAggregatorMessage.Map
{
    public class MessagePanMap
    {
        public RMapPanPosition Position { get; set; }
        public RMapPanPositionOptions Options { get; set; }
    }
}
