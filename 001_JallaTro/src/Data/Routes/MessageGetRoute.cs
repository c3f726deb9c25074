/*
 * Request message naming one route by its string Id, null until set.
 */
namespace JallaTro.Data.Routes
{
    public class MessageGetRoute
    {
        public string Id
        {
            get;
            set;
        }
    }
}
