/*
 * Minimal mock provider whose UpdateMockLocation raises MockLocationUpdate with itself as the
 * sender.
 */
using Plugin.Geolocator.Abstractions;
using Lanvatec.AppXam.SensorLibrary.Interfaces;
using System;

namespace Lanvatec.AppXam.SensorLibrary.Model
{
    public class MockLocationProviderBase : IMockLocationProvider
    {
        /// <summary>
        /// Starts as a no-op delegate, so an invocation with no subscribers does nothing.
        /// </summary>
        public EventHandler<Position> MockLocationUpdate { get; set; } = (e, d) => { };

        public void UpdateMockLocation(Position data)
        {
            MockLocationUpdate?.Invoke(this, data);
        }
    }
}
