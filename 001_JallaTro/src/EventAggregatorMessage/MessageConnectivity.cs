/*
 * Message reporting internet connectivity and whether a location fix arrived recently.
 */
namespace JallaTro.EventAggregatorMessage
{
    public class MessageConnectivity
    {
        public bool RecentlyGotLocation { get; set; }
        public bool InternetConnected { get; set; }
    }
}
