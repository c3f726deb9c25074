/*
 * Source of injected positions, pushed through a settable event-handler property.
 */
using System;
using Plugin.Geolocator.Abstractions;

namespace Lanvatec.AppXam.SensorLibrary.Interfaces
{
    public interface IMockLocationProvider
    {
        /// <summary>
        /// Callers attach with += on this settable delegate property rather than on an event.
        /// </summary>
        EventHandler<Position> MockLocationUpdate { get; set; }
        void UpdateMockLocation(Position data);
    }
}
