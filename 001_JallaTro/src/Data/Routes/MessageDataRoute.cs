/*
 * Message whose Route is a task that yields one legacy user route, not the route itself.
 */
using System.Threading.Tasks;
using JallaTro.Data.UserRoute;

namespace JallaTro.Data.Routes
{
    public class MessageDataRoute
    {
        public Task<UserRouteLegacy> Route
        {
            get;
            set;
        }
    }
}
