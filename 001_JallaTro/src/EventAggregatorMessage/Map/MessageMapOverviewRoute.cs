/*
 * Message carrying a legacy user route to show in the map overview.
 */
using JallaTro.Data.UserRoute;

namespace JallaTro.EventAggregatorMessage.Map
{
    public class MessageMapOverviewRoute
    {
        public UserRouteLegacy Route { get; set; }

        public MessageMapOverviewRoute(UserRouteLegacy route)
        {
            Route = route;
        }
    }
}
