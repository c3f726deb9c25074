/*
 * Message carrying one content item to highlight on the map, plus back and close commands.
 */
using JallaTro.Abstract;
using Lanvatec.AppXam.Pages;

namespace JallaTro.EventAggregatorMessage.Map
{
    public class MessageMapHighlightDetail
    {
        public IItem<ContentEntry> Item { get; set; }
        public System.Windows.Input.ICommand BackCommand { get; set; }
        public System.Windows.Input.ICommand CloseCommand { get; set; }
    }
}
