/*
 * Message carrying a list of route ids; the constructor starts RouteIds as an empty list rather
 * than null.
 */
using System.Collections.Generic;

namespace JallaTro.Data.Routes
{
    public class MessageReorder
    {
        public MessageReorder()
        {
            RouteIds = new List<string>();
        }

        public List<string> RouteIds
        {
            get;
            set;
        }
    }
}
