/*
 * Message carrying one arbitrary parameter object to the map, fixed at construction.
 */
using Lanvatec.AppXam.Pages;

namespace JallaTro.EventAggregatorMessage.Map
{
    public class MessageMapParameter
    {
        public object Parameter { get; private set; }

        public MessageMapParameter(object parameter)
        {
            Parameter = parameter;
        }
    }
}
