/*
 * A page that lets its BindingContext handle the back button through IOnBackButtonPressed. It
 * falls back to the default behaviour when the context does not implement the interface, returns
 * null, or throws.
 */
using NLog;
using Lanvatec.AppXam.Controls.Interface;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    public class RContentPage : ContentPage
    {
        protected static Logger logger = LogManager.GetCurrentClassLogger();

        protected override bool OnBackButtonPressed()
        {
            try
            {
                if (BindingContext is IOnBackButtonPressed bcg)
                {
                    var isDone = bcg.OnBackButtonPressed(this);
                    if (isDone.HasValue)
                        return isDone.Value;
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and swallowed, so the default back handling still runs.
                logger.Error(ex);
            }

            return base.OnBackButtonPressed();
        }
    }
}
