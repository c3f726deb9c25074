/*
 * A launcher activity with the splash theme that starts MainActivity and passes on notification
 * data from its launch intent. The OnCreate overload and OnResume both call
 * HandleNotificationIntent, which reads the intent extras on a background task. NoHistory keeps
 * the splash off the back stack once MainActivity starts.
 */
using Android.App;
using Android.Content;
using Android.OS;
using JallaTro.Data.Publishing;
using JallaTro.Droid.Helpers;
using JallaTro.Interfaces;
using NLog;
using System;
using System.Threading.Tasks;

namespace JallaTro.Droid
{
    [Activity(Theme = "@style/splashscreen", MainLauncher = true, NoHistory = true)]
    [IntentFilter(new[] { "FCM_PLUGIN_ACTIVITY" }, Categories = new[] { Intent.CategoryDefault })]
    public class SplashActivity : Activity
    {
        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly string TAG = "X:" + typeof(SplashActivity).Name;

        public override void OnCreate(Bundle savedInstanceState, PersistableBundle persistentState)
        {
            base.OnCreate(savedInstanceState, persistentState);
            HandleNotificationIntent();
        }

        protected override void OnResume()
        {
            base.OnResume();
            // MainActivity is started from a separate task, so OnResume returns without waiting
            // for it.
            Task.Factory.StartNew(() => { Startup(); });

            HandleNotificationIntent();
        }

        private void HandleNotificationIntent()
        {
            // The extras are read off the UI thread. Any failure, including one from resolving the
            // aggregator, is logged to both NLog and the Android log instead of being thrown.
            Task.Run(() =>
            {
                try
                {
                    string action = Intent.GetStringExtra("Action");
                    if (!string.IsNullOrWhiteSpace(action))
                    {
                        // A notification is published only when the "Action" extra is non-blank.
                        // ContentName and Id may be null, and IsStartup marks the data as coming
                        // from the launch intent.
                        var notificationData = new ReceivedNotificationData() { IsStartup = true, Action = action, ContentName = Intent.GetStringExtra("ContentName"), Id = Intent.GetStringExtra("Id") };
                        bool published = false;
                        // If the IoC lookup returns null, nothing is published, and the trace line
                        // reports wasPublished false.
                        var eventAggregator = Caliburn.Micro.IoC.Get<Caliburn.Micro.IEventAggregator>();
                        if (eventAggregator != null)
                        {
                            eventAggregator.PublishOnBackgroundThread(notificationData);
                            published = true;
                        }
                        logger.Trace("Received intent notificaiton; wasPublished:{0}; {1}", published, notificationData);
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e, "Error getting notification intent {0}", e);
                    Android.Util.Log.Error(TAG, "Error getting notification intent {0}", e);
                }
            });
        }

        // The empty body makes the Back button do nothing while the splash is shown.
        public override void OnBackPressed()
        {
        }

        private void Startup()
        {
            StartActivity(new Intent(ApplicationContext, typeof(MainActivity)));
        }
    }
}
