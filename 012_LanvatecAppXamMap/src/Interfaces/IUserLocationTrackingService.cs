/*
 * Contract for showing the user location and following it with the camera. Visibility and tracking
 * mode each have a setter and a getter. TrackingModeChange and TrackingModeBreak are settable
 * delegate properties rather than events, so assigning one replaces any handler set before it.
 */
using System;
using Lanvatec.AppXam.Map.DTO;

namespace Lanvatec.AppXam.Map.Interfaces
{
    /// <summary>
    /// User location display and tracking of the platform map (see
    /// Services.UserLocationTrackingService).
    /// </summary>
    public interface IUserLocationTrackingService
    {
        EventHandler<RMapUserTrackingMode> TrackingModeChange { get; set; }
        EventHandler<RMapUserTrackingMode> TrackingModeBreak { get; set; }
        void SetUserLocationVisibility(bool visible, RMapUserLocationOptions options = null);
        bool GetUserLocationVisibility();
        void SetUserTrackingMode(RMapUserTrackingMode mode, bool animate, RMapUserTrackingModeOptions options);
        RMapUserTrackingMode GetUserTrackingMode();
        void ApplyOptions(RMapUserLocationOptions options);
    }
}
