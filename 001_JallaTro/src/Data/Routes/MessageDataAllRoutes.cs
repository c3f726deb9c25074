/*
 * Message that carries a list of legacy user routes, which stays null until set.
 */
using System.Collections.Generic;
using JallaTro.Data.UserRoute;

namespace JallaTro.Data.Routes
{
    public class MessageDataAllRoutes
    {
        public IList<UserRouteLegacy> Routes
        {
            get;
            set;
        }
    }
}
