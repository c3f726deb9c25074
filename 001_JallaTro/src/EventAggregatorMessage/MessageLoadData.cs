/*
 * Empty generic message whose reference type argument alone names what to load.
 */
namespace JallaTro.EventAggregatorMessage
{
    public class MessageLoadData<T> where T : class
    {
     
    }
}
