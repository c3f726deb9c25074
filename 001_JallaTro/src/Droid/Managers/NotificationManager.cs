/*
 * Shows notifications as a long Android toast of the content only, so the title and color are
 * ignored. The Context comes from Caliburn.Micro's IoC, and any failure is logged instead of
 * thrown.
 */
using Android.Content;
using Android.OS;
using Android.Widget;
using Caliburn.Micro;
using JallaTro.Abstract;
using NLog;
using System;

namespace JallaTro.Droid.Managers
{
    public class NotificationManager : INotificationManager
    {
        private static readonly NLog.Logger logger = LogManager.GetCurrentClassLogger();

        public void ShowNotification(string title, string content, string color = "")
        {
            try
            {
                var context = IoC.Get<Context>();
                Toast.MakeText(context, content, ToastLength.Long).Show();
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Exception when trying to show toast notification: " + ex.Message);
            }
        }
    }
}
