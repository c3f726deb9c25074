/*
 * Reports and requests location permissions through Xamarin.Essentials, folding each
 * PermissionStatus into a bool with ToBool, where only Granted counts. The Has methods only read
 * the current status and return false on any exception, while the Check methods may prompt the
 * user and report the outcome through an optional callback. The request flow runs on the UI thread
 * via Caliburn.Micro's Execute. Foreground checks can also be gated by the injected settings'
 * MonitorLocation flag.
 */
using System;
using Lanvatec.AppXam.Core.Interfaces;
using Xamarin.Essentials;
using Caliburn.Micro;
using System.Threading.Tasks;
using Xamarin.Forms;
using NLog;

namespace Lanvatec.AppXam.Permissions
{
    using Permissions = Xamarin.Essentials.Permissions;

    public class PermissionManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Read only by HasLocationPermission when gdpr is true.
        /// </summary>
        private readonly ISettings _settings;

        public PermissionManager(ISettings settings)
        {
            _settings = settings;
        }

        /// <summary>
        /// Never prompts; a thrown exception is logged as a warning and read as no permission.
        /// </summary>
        public async Task<bool> HasBackgroundLocationPermission()
        {
            try
            {
                var status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();
                return status.ToBool();
            }
            catch (Exception e)
            {
                logger.Warn(e);
                return false;
            }
        }

        /// <summary>
        /// With gdpr true, both the stored MonitorLocation setting and the OS grant are required:
        /// setting off plus Granted gives false. With gdpr false, only the OS status counts.
        /// </summary>
        public async Task<bool> HasLocationPermission(bool gdpr = true)
        {
            try
            {
                var hasPermission = false;
                var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                hasPermission = status.ToBool();

                if (gdpr)
                {
                    return _settings.MonitorLocation && hasPermission;
                }
                else
                {
                    return hasPermission;
                }
            }
            catch (Exception e)
            {
                logger.Warn(e);
                return false;
            }
        }

        /// <summary>
        /// Older name of the gdpr flag, kept for callers that pass it by name.
        /// </summary>
        public Task<bool> HasLocationPermission(bool? request) => HasLocationPermission(request ?? true);

        /// <summary>
        /// Being async void, callers cannot await this method, so the outcome arrives only through
        /// result, once per path below. A null result makes it fire and forget.
        /// </summary>
        public async void BackgroundLocationPermissionCheck(Action<bool> result = null)
        {
            try
            {
                // Permission prompts and the settings screen are opened from the UI thread, so the
                // whole check runs there.
                await Execute.OnUIThreadAsync(async () =>
                {
                    var status = await Permissions.CheckStatusAsync<Permissions.LocationAlways>();

                    if (status == PermissionStatus.Denied)
                    {
                        // On iOS a denied permission is not requested again; the user is sent to
                        // the app's settings page instead. Control then falls through and reports
                        // false, since Denied maps to false.
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            AppInfo.ShowSettingsUI();
                        }
                        else
                        {
                            var location = await Permissions.RequestAsync<Permissions.LocationAlways>();
                            result?.Invoke(location.ToBool());
                            return;
                        }
                    }
                    else if (status == PermissionStatus.Unknown)
                    {
                        var location = await Permissions.RequestAsync<Permissions.LocationAlways>();
                        result?.Invoke(location.ToBool());
                        return;
                    }
                    
                    // Covers Granted, any other status not handled above, and the iOS denied case
                    // after the settings page opens.
                    result?.Invoke(status.ToBool());
                });
            }
            catch (Exception e)
            {
                // Errors on the UI thread surface here because OnUIThreadAsync is awaited; the
                // caller then sees false.
                logger.Error(e, $"Error in {nameof(BackgroundLocationPermissionCheck)}");
                result?.Invoke(false);
            }
        }

        /// <summary>
        /// Same flow as BackgroundLocationPermissionCheck but for when-in-use permission. It
        /// returns a Task, so callers can await the callback having run.
        /// </summary>
        public async Task LocationPermissionCheck(Action<bool> result = null)
        {
            try
            {
                await Execute.OnUIThreadAsync(async () =>
                {
                    var status = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();

                    if (status == PermissionStatus.Denied)
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            AppInfo.ShowSettingsUI();
                        }
                        else
                        {
                            var location = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                            result?.Invoke(location.ToBool());
                            return;
                        }
                    }
                    else if (status == PermissionStatus.Unknown)
                    {
                        var location = await Permissions.RequestAsync<Permissions.LocationWhenInUse>();
                        result?.Invoke(location.ToBool());
                        return;
                    }

                    result?.Invoke(status.ToBool());
                });

            }
            catch (Exception e)
            {
                logger.Error(e, $"Error in {nameof(LocationPermissionCheck)}");
                result?.Invoke(false);
            }
        }

    }
}
