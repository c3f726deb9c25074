/*
 * A ContentView base that gives subclasses a shared class logger.
 */
using NLog;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    public class RContentView : ContentView
    {
        protected static Logger logger = LogManager.GetCurrentClassLogger();
    }
}
