/*
 * Two messages with identical visibility and checked flags; the second is internal.
 */
namespace JallaTro.EventAggregatorMessage
{
    public class MessageCheck
    {
        public bool Visible { get; set; }
        public bool IsChecked { get; set; }
    }

    internal class MessagePlayPorocilo
    {
        public bool Visible { get; set; }
        public bool IsChecked { get; set; }
    }
}
