/*
 * Receives Firebase Cloud Messaging events. For data messages carrying an "Action" key,
 * OnMessageReceived wraps the Action, ContentName and Id values in ReceivedNotificationData and
 * publishes it on a background thread through the IoC event aggregator. HandleIntent first lets
 * the base class handle the intent. If the extras carry a JSON "properties" string whose content
 * type is "wrong-way-driver", it schedules an immediate wake-up alarm that broadcasts the
 * re-serialized properties to LocalNotificationsBroadcastReceiver. OnNewToken stores each new
 * token on AccountService from a background task.
 */
using Android.App;
using Android.Content;
using JallaTro.Account;
using JallaTro.Data.DTO;
using JallaTro.Data.Publishing;
using Firebase.Messaging;
using Newtonsoft.Json;
using System;
using NLog;
using System.Threading.Tasks;
using JallaTro;
using JallaTro.Settings;
using JallaTro.Service;
using Lanvatec.AppXam.SensorLibrary;
using AndroidX.Core.Content;
using Lanvatec.AppXam.Core.Interfaces;
using Caliburn.Micro;
using JallaTro.Globalization;
using Android.OS;
using Lanvatec.AppXam.Aggregators.PublishTypes;
using JallaTro.Service.Messages;
using Android.Content.PM;
using JallaTro.Localization;
using Org.Json;

namespace FCMClient
{
    [Service(Exported = true), IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class DTFirebaseMessagingService : FirebaseMessagingService
    {
        string TAG = "X:" + typeof(DTFirebaseMessagingService).Name;

        private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public override void OnMessageReceived(RemoteMessage message)
        {
            // The top-level data keys are: Action, Id, ContentName
            // Notification is transferred as byte32 string in data
            // Apparently, data keys are case INSENSITIVE! Mainly, test messages have all data in lowercase (not what the API derived class sends)
            string action = null;
            // A message with no "Action" key, or an empty value, is dropped without being
            // published or logged.
            if (message.Data.ContainsKey("Action"))
            {
                action = message.Data["Action"];
            }
            if (!string.IsNullOrEmpty(action))
            {
                ReceivedNotificationData notificationData = new ReceivedNotificationData
                {
                    Action = action,
                    ContentName = message.Data.ContainsKey("ContentName") ? message.Data["ContentName"] : null,
                    Id = message.Data.ContainsKey("Id") ? message.Data["Id"] : null
                };
                var wasPublished = false;
                var eventAggregator = IoC.Get<IEventAggregator>();
                // When no aggregator is resolved, the data is still logged, with wasPublished
                // false.
                if (eventAggregator != null)
                {
                    eventAggregator.PublishOnBackgroundThread(notificationData);
                    wasPublished = true;
                }
                logger.Trace("Received notificaiton while running; wasPublished:{0}; {1}", wasPublished, notificationData);
            }
        }

        /// <summary>OnMessageReceived is not triggered when the app is in background; to intercept notifications when the app is in bg, this should be overriden</summary>
        public override void HandleIntent(Intent intent)
        {
            try
            {
                // The base handling runs first, so normal Firebase dispatch happens before the
                // wrong-way check below.
                base.HandleIntent(intent);

                if (intent != null && intent.Extras != null)
                {
                    DataNotificationPayloadProperties properties;
                    var propertiesString = intent.Extras.GetString("properties");
                    if (!string.IsNullOrWhiteSpace(propertiesString))
                    {
                        // Any exception from here on, including a null result or a null content
                        // type, lands in the final catch and is only logged.
                        properties = JsonConvert.DeserializeObject<DataNotificationPayloadProperties>(propertiesString);

                        if (properties.MessageContentType.Equals("wrong-way-driver"))
                        {
                            Intent intentAction = new Intent(Application.Context, typeof(LocalNotificationsBroadcastReceiver)).SetAction("LocalNotifierIntent_" + Guid.NewGuid().ToString()); // must be unique with each invocation, otherwise extras are cached and shared/overwritten between instances!
                            intentAction.PutExtra(LocalNotificationsBroadcastReceiver.LocalNotificationKey, JsonConvert.SerializeObject(properties));

                            PendingIntent pendingIntent;
                            // From API 31 a PendingIntent must declare its mutability, so
                            // Immutable is added there.
                            if ((int)Build.VERSION.SdkInt >= 31)
                            {
                                // The action is new on every call, so CancelCurrent finds no
                                // earlier matching intent to replace, even though the request code
                                // is always 0.
                                pendingIntent = PendingIntent.GetBroadcast(Android.App.Application.Context, 0, intentAction, PendingIntentFlags.CancelCurrent | PendingIntentFlags.Immutable);
                            }
                            else
                            {
                                pendingIntent = PendingIntent.GetBroadcast(Android.App.Application.Context, 0, intentAction, PendingIntentFlags.CancelCurrent);
                            }

                            AlarmManager alarmManager = Android.App.Application.Context.GetSystemService(Context.AlarmService) as AlarmManager;
                            // A trigger time of 0 ms since the epoch is already past, so the alarm
                            // fires as soon as possible and wakes the device.
                            alarmManager.Set(AlarmType.RtcWakeup, 0, pendingIntent);
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // The exception is swallowed so a malformed payload does not crash the service.
                logger.Error(ex, $"Error in {nameof(HandleIntent)}");
            }
        }

        public override void OnNewToken(string p0)
        {
            // The token is stored off the calling thread, and base.OnNewToken runs without waiting
            // for it.
            Task.Run(() => {
                try
                {
                    var settingsService = IoC.Get<JallaTro.Account.AccountService>();
                    settingsService.FCMToken = p0;
                    logger.Info("Got FCMToken");
                } 
                catch (Exception ex)
                {
                    logger.Error(ex, "Failed getting FCMToken in OnTokenRefresh");
                }
            });
            base.OnNewToken(p0);
        }
    }
}
