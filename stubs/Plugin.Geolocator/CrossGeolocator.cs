// Stand-in for Xam.Plugin.Geolocator CrossGeolocator: a geolocator whose fixes are pushed by the host.
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        static readonly Lazy<GeolocatorImplementation> implementation = new Lazy<GeolocatorImplementation>(() => new GeolocatorImplementation());

        public static bool IsSupported => true;

        /// <summary>A GeolocatorImplementation: the host casts it to push fixes.</summary>
        public static IGeolocator Current => implementation.Value;
    }

    public class GeolocatorImplementation : IGeolocator
    {
        Position lastPosition;

        public double DesiredAccuracy { get; set; }

        public bool IsListening { get; private set; }

        public bool IsGeolocationAvailable => true;

        public bool IsGeolocationEnabled => true;

        public event EventHandler<PositionErrorEventArgs> PositionError;

        public event EventHandler<PositionEventArgs> PositionChanged;

        public Task<Position> GetLastKnownLocationAsync() => Task.FromResult(lastPosition);

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading, ListenerSettings listenerSettings)
        {
            IsListening = true;
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            IsListening = false;
            return Task.FromResult(true);
        }

        /// <summary>A new fix: it becomes the last known one and is reported while listening.</summary>
        public void Push(Position position)
        {
            lastPosition = position;
            if (IsListening)
                PositionChanged?.Invoke(this, new PositionEventArgs(position));
        }
    }
}
