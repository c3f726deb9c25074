/*
 * Shows a toast notification through a notificator resolved from the Caliburn.Micro IoC container,
 * optionally tinted on Android, and logs rather than rethrows any failure.
 */
using System;
using NLog;
using System.Threading.Tasks;
using Plugin.Toasts;
using Caliburn.Micro;

namespace Lanvatec.AppXam.Notifications
{
    public class NotificationManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Shows a toast notification.
        /// </summary>
        /// <param name="title">Title.</param>
        /// <param name="content">Content.</param>
        public async Task ShowNotification(string title, string content, string color = "")
        {
            try
            {
                // Resolved on each call rather than cached.
                IToastNotificator notificator = IoC.Get<IToastNotificator>();
                var options = new NotificationOptions
                {
                    Title = title,
                    Description = content,
                    ClearFromHistory = true
                };

                // Blank or whitespace-only colors leave AndroidOptions unset; "  " skips this
                // block, while "#FF0000" sets HexColor.
                if (!string.IsNullOrEmpty(color) && !string.IsNullOrWhiteSpace(color))
                {
                    options.AndroidOptions = new AndroidOptions()
                    {
                        HexColor = color
                    };
                }

                // Awaiting here lets failures from Notify reach the catch below.
                var result = await notificator.Notify(options);
            }
            catch (Exception ex)
            {
                // Errors are only logged, so the returned task never faults.
                logger.Error(ex, "Exception when trying to show toast success notification: " + ex.Message);
            }
        }

    }
}
