/*
 * Message asking the map to show or hide a button, carrying a parameter and an optional async
 * hook.
 */
using System;
using System.Threading.Tasks;

namespace JallaTro.EventAggregatorMessage.Map
{
    public class MessageActivateMapButton
    {
        public MessageActivateMapButton()
        {
            // Visible defaults to true, so a bare message shows the button.
            Visible = true;
        }

        public bool Visible { get; set; }
        public object Parameter { get; set; }
        public Func<Task> OnBeforeNavigate { get; set; }
    }
}
