/*
 * A settable implementation of ILocationData that holds position, motion, accuracy, time and
 * source, plus optional road, station and direction values. It can be built empty, copied from any
 * ILocationData, or filled from explicit values; PositionExtensions uses the explicit form and
 * leaves the last three null. SensorService overwrites Time with the moment of receipt and may
 * change Bearing after construction, so instances are mutable and shared by reference once
 * published.
 */
using System;
using Lanvatec.AppXam.Core.Interfaces;

namespace Lanvatec.AppXam.SensorLibrary
{
    public class LocationData : ILocationData
    {
        public LocationData()
        {
        }

        /// <summary>
        /// Copies every ILocationData member by chaining to the full constructor, including the
        /// optional road, station and direction values.
        /// </summary>
        public LocationData(ILocationData locationData)
            : this(
                locationData.Longitude,
                locationData.Latitude,
                locationData.Altitude,
                locationData.Speed,
                locationData.Bearing,
                locationData.Accuracy,
                locationData.AltitudeAccuracy,
                locationData.Time,
                locationData.Source,
                locationData.Road,
                locationData.Station,
                locationData.Direction)
        {
        }

        /// <summary>
        /// The provider argument is stored as Source. Road, station and direction are optional and
        /// default to null.
        /// </summary>
        public LocationData(
            double longitude,
            double latitude,
            double altitude,
            double speed,
            double bearing,
            double accuracy,
            double altitudeAccuracy,
            DateTimeOffset time,
            string provider,
            string road = null,
            double? station = null,
            bool? direction = null)
        {
            this.Longitude = longitude;
            this.Latitude = latitude;
            this.Altitude = altitude;
            this.Speed = speed;
            this.Bearing = bearing;
            this.Accuracy = accuracy;
            this.AltitudeAccuracy = altitudeAccuracy;
            this.Time = time;
            this.Source = provider;
            this.Road = road;
            this.Station = station;
            this.Direction = direction;
        }

        public double Longitude { get; set; }

        public double Latitude { get; set; }

        public double Altitude { get; set; }

        public double Speed { get; set; }

        public double Bearing { get; set; }

        public double Accuracy { get; set; }

        public double AltitudeAccuracy { get; set; }

        public string Source { get; set; }

        public DateTimeOffset Time { get; set; }

        public string Road { get; set; }

        public double? Station { get; set; }

        public bool? Direction { get; set; }

        public override string ToString()
        {
            // Day and month are not zero-padded, while hour, minute and second have two digits and
            // milliseconds three. All of them come from Time in its own offset, without conversion
            // to UTC.
            string strTime = $"{Time.Day}.{Time.Month}.{Time.Year} - {Time.Hour:00}:{Time.Minute:00}:{Time.Second:00}.{Time.Millisecond:000}";
            return $"({Longitude}, {Latitude}) - ({Accuracy}), {Bearing} degrees, {Altitude} - ({AltitudeAccuracy}), {Speed} m/s, {strTime}, {Source}";
        }

        /// <summary>
        /// Returns a new LocationData with the same values, so later changes to Bearing or Time on
        /// either object do not affect the other.
        /// </summary>
        public ILocationData Copy()
        {
            return new LocationData
            {
                Longitude = this.Longitude,
                Latitude = this.Latitude,
                Altitude = this.Altitude,
                Speed = this.Speed,
                Bearing = this.Bearing,
                Accuracy = this.Accuracy,
                AltitudeAccuracy = this.AltitudeAccuracy,
                Source = this.Source,
                Time = this.Time,
                Direction = this.Direction,
                Road = this.Road,
                Station = this.Station,
            };
        }
    }
}
