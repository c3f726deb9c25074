// Stand-in for the Xam.Plugin.Geolocator abstractions: the geolocator contract and its position types.
using System;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }

        bool IsListening { get; }

        bool IsGeolocationAvailable { get; }

        bool IsGeolocationEnabled { get; }

        event EventHandler<PositionErrorEventArgs> PositionError;

        event EventHandler<PositionEventArgs> PositionChanged;

        Task<Position> GetLastKnownLocationAsync();

        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading, ListenerSettings listenerSettings);

        Task<bool> StopListeningAsync();
    }

    /// <summary>A fix; the property names are a wire format (recorded fixes are posted as JSON).</summary>
    public class Position
    {
        public DateTimeOffset Timestamp { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }

        public double Accuracy { get; set; }

        public double AltitudeAccuracy { get; set; }

        public double Heading { get; set; }

        public double Speed { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) => Position = position;

        public Position Position { get; }
    }

    /// <summary>
    /// Carries no error here, unlike the plugin's, whose Error property names the GeolocationError.
    /// </summary>
    public class PositionErrorEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Only two of the plugin's activity types; its Fitness and OtherNavigation are absent here.
    /// </summary>
    public enum ActivityType
    {
        Other,
        AutomotiveNavigation
    }

    /// <summary>iOS listener options; kept as given, they change nothing off the phone.</summary>
    public class ListenerSettings
    {
        public bool AllowBackgroundUpdates { get; set; }

        public bool PauseLocationUpdatesAutomatically { get; set; }

        public ActivityType ActivityType { get; set; }

        public bool ListenForSignificantChanges { get; set; }

        public bool DeferLocationUpdates { get; set; }

        public double? DeferralDistanceMeters { get; set; }

        public TimeSpan? DeferralTime { get; set; }
    }
}
