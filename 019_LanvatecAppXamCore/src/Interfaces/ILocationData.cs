using System;

namespace Lanvatec.AppXam.Core.Interfaces
{
    /// <summary>
    /// A location fix as the sensor library publishes it (implemented by the sensor library's
    /// LocationData).
    /// </summary>
    public interface ILocationData
    {
        double Longitude { get; set; }
        double Latitude { get; set; }
        double Altitude { get; }
        double Speed { get; }
        double Bearing { get; set; }
        double Accuracy { get; }
        double AltitudeAccuracy { get; }
        string Source { get; }
        DateTimeOffset Time { get; set; }
        string Road { get; set; }
        double? Station { get; set; }
        bool? Direction { get; set; }
        ILocationData Copy();
    }
}
