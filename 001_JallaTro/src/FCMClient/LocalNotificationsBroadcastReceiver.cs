using System;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.Data.DTO;
using JallaTro.Service;
using Newtonsoft.Json;
using NLog;
using Lanvatec.AppXam.Core.Interfaces;
using Lanvatec.AppXam.SensorLibrary;

namespace FCMClient
{
    /// <summary>
    /// Receives the alarm scheduled in DTFirebaseMessagingService.HandleIntent, with the serialized
    /// payload stored under LocalNotificationKey.
    /// </summary>
    [BroadcastReceiver(Enabled = true)]
    public class LocalNotificationsBroadcastReceiver : BroadcastReceiver
    {
        public const string LocalNotificationKey = "LocalNotificationData";

        private static readonly Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Receiver of notifications when the app is in background.
        /// Unfortunately, the application is kept alive until the alarm is triggered (at least two minutes...)
        /// </summary>
        public async override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var notificationString = intent.GetStringExtra(LocalNotificationKey);
                var properties = JsonConvert.DeserializeObject<DataNotificationPayloadProperties>(notificationString);

                // Every importance other than Foreground counts as background, including a visible
                // but unfocused app.
                ActivityManager.RunningAppProcessInfo runningApp = new ActivityManager.RunningAppProcessInfo();
                ActivityManager.GetMyMemoryState(runningApp);
                var isInBackground = runningApp.Importance != Importance.Foreground;

                var now = DateTime.UtcNow;
                var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
                // The id comes from MessageGroupId, so messages in the same group post to, replace
                // and cancel the same status bar entry.
                var notificationId = properties.MessageGroupId.GetHashCode();

                // ValidityTS is compared with UTC now, so it must be a UTC time.
                if (now >= properties.ValidityTS)
                {
                    // Validity expired; remove persisted notification if in background
                    if (isInBackground)
                    {
                        notificationManager.Cancel(notificationId);
                    }
                    // skip creating a new notification (triggered when the corresponding notification was cancelled by an API message; the alarm is still fired after some time, ignore it)
                    return;
                }

                if (isInBackground)
                {
                    // In background, the alert is shown only when a stored user exists, has
                    // notifications enabled and has KontraVoznja among its sources. The foreground
                    // path skips this check.
                    var user = await IoC.Get<UCDataPersisterService>().Fetch(new System.Threading.CancellationTokenSource());
                    if (user == null || user.EnableNotifications == false || !user.NotificationSources.HasFlag(UCUserEntityDTO.NotificationSourceEnum.KontraVoznja))
                        return;
                }

                // Additional testing against location
                var isPublishable =
                    properties.NotifyIfClientHasNoLocation == true
                    || properties.NotifyBBox == null
                    ;

                // The location test applies only when the payload has a bounding box and does not
                // allow clients without a location.
                if (!isPublishable)
                {
                    // Publishable if the location is known and within the notification's bounding box
                    var lastlocation = GetLastKnownLocation(context, isInBackground);
                    // A missing location, or one older than KontraVoznjaLocationAgeThreshold,
                    // leaves isPublishable false.
                    JallaTro.Settings.Settings settings = IoC.Get<JallaTro.Settings.Settings>();

                    // Check whether the data wasn't obtained too long ago
                    if (lastlocation != null)
                    {
                        // Get current time in UTC for comparison
                        var nowUTC = DateTime.UtcNow;

                        // Calculate the time difference
                        if (nowUTC.Subtract(lastlocation.Time.DateTime) < settings.KontraVoznjaLocationAgeThreshold)
                        {
                            var bbox = properties.NotifyBBox;
                            // The bbox is read as [minLon, minLat, maxLon, maxLat] with inclusive
                            // edges. For example, with [14.0, 45.9, 14.6, 46.2], a point at
                            // longitude 14.5 and latitude 46.0 passes.
                            isPublishable = lastlocation.Longitude >= bbox[0] && lastlocation.Longitude <= bbox[2] && lastlocation.Latitude >= bbox[1] && lastlocation.Latitude <= bbox[3];
                        }
                    }
                }

                if (isPublishable)
                    if (isInBackground)
                    {
                        // Create a system status bar notification with validity; the message content type is used as the channel ID
                        long ttl = (long)(properties.ValidityTS - now).TotalMilliseconds;

                        var (title, description) = properties.GetBackgroundTitleAndDescription();
                        // From Android 8, a channel with this ID must already exist or the
                        // notification is not shown.
                        var notification = new NotificationCompat.Builder(Android.App.Application.Context, properties.MessageContentType)
                            .SetContentTitle(title)
                            .SetContentText(description)
                            .SetStyle(new NotificationCompat.BigTextStyle())
                            .SetSmallIcon(Resource.Drawable.jallatro_app_icon)
                            .SetTimeoutAfter(ttl)
                            .Build();
                        notificationManager.Notify(notificationId, notification);
                    }
                    else
                    {
                        // Foreground app; postpone the display (and cancel the notification) when the user enters the BBox, or when the validity expires
                        IoC.Get<MapEventService>().PublishKontraVoznjaMessage(properties, false);
                    }

            }
            catch (Exception ex)
            {
                logger.Error(ex, $"Error when trying to display notification in {nameof(OnReceive)}");
            }
        }

        ILocationData GetLastKnownLocation(Context context, bool isInBackground)
        {
            if (isInBackground)
            {
                var locationManager = (LocationManager)context.GetSystemService(Context.LocationService);
                Android.Locations.Location location = null;
                if (ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.AccessFineLocation) == Android.Content.PM.Permission.Granted)
                {
                    // The provider follows the granted permission: fine location uses GPS, coarse
                    // uses network, and otherwise passive is used.
                    location = locationManager.GetLastKnownLocation(LocationManager.GpsProvider);
                }
                else if (ContextCompat.CheckSelfPermission(context, Android.Manifest.Permission.AccessCoarseLocation) == Android.Content.PM.Permission.Granted)
                {
                    location = locationManager.GetLastKnownLocation(LocationManager.NetworkProvider);
                } else
                {
                    location = locationManager.GetLastKnownLocation(LocationManager.PassiveProvider);
                }
                if (location == null)
                {
                    // No fix from the chosen provider means no location, so the alert stays
                    // unpublished.
                    return null;
                }
                // Android location times are relative to 1.1.1970, whereas .NET's are set to 1.1.0001
                return new LocationData(location.Longitude, location.Latitude, location.Altitude, location.Speed, location.Bearing, location.Accuracy, location.VerticalAccuracyMeters, new DateTime(1970, 1, 1).AddMilliseconds(location.Time), "SensorService");

            }
            else
            {
                // In foreground, the app's own last published location is used instead of querying
                // the system.
                var sensorService = IoC.Get<SensorService>();
                return sensorService.GetLastPublishedLocationData();
            }
        }
    }
}
