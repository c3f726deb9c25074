/*
 * Message signalling that a report event action was taken; its reset flag is always true.
 */
namespace JallaTro.EventAggregatorMessage
{
    public class MessageReportEventActionTaken
    {
        public bool ResetReportEventHideTimer { get; private set; }

        public MessageReportEventActionTaken()
        {
            ResetReportEventHideTimer = true;
        }
    }
}
