/*
 * Closes the most recently stored action mode through a static property that every instance shares
 * and that can be set from outside. A null property does nothing. An exception from Finish is
 * logged as a warning and is not rethrown.
 */
using System;
using AndroidX.AppCompat.View;
using NLog;
using Lanvatec.AppXam.Controls.Interface;

namespace JallaTro.Droid.Controls
{
    public class ContextManager : IContextManager
    {
        static NLog.Logger logger = LogManager.GetCurrentClassLogger();
        public static ActionMode LastActionMode { get; set; }
        public void CloseLastContextMenu()
        {
            try
            {
                LastActionMode?.Finish();
            }
            catch (Exception ex)
            {
                logger.Warn(ex);
            }
        }
    }
}
