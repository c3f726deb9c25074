// A location fix as the sensor library publishes it (implemented by the sensor library's LocationData).
using System;

namespace Lanvatec.AppXam.Core.Interfaces
{
    public interface ILocationData
    {
        double Longitude { get; set; }
        double Latitude { get; set; }
        double Altitude { get; set; }
        double Speed { get; set; }
        double Bearing { get; set; }
        double Accuracy { get; set; }
        double AltitudeAccuracy { get; set; }
        string Source { get; set; }
        DateTimeOffset Time { get; set; }
        string Road { get; set; }
        double? Station { get; set; }
        bool? Direction { get; set; }
        ILocationData Copy();
    }
}
