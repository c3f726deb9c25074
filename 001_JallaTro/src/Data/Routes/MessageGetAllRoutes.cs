/*
 * Request message for all routes with one Refresh flag, false unless set.
 */
namespace JallaTro.Data.Routes
{
    public class MessageGetAllRoutes
    {
        public bool Refresh
        {
            get;
            set;
        }
    }
}
