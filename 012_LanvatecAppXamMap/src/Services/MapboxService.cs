/*
 * Base type giving map services one shared static NLog logger.
 */
using NLog;

namespace Lanvatec.AppXam.Map.Services
{
    public class MapboxService
    {
        protected static readonly Logger logger = LogManager.GetCurrentClassLogger();
    }
}
