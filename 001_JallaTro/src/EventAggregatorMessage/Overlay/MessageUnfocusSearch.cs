/*
 * Empty message that signals the search field to lose focus.
 */
namespace JallaTro.EventAggregatorMessage.Overlay
{
    public class MessageUnfocusSearch
    {
    }
}
