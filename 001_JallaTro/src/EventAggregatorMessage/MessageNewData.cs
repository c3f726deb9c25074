/*
 * Generic message carrying freshly obtained data of reference type T.
 */
namespace JallaTro.EventAggregatorMessage
{
    public class MessageNewData<T> where T : class
    {
        public T Data { get; set; }
    }
}
