/*
 * Extends the geolocator Position with three optional diagnostic fields: the screen orientation,
 * the time a fix was received, and whether it came from a mock provider. Each copy constructor
 * copies the eight shared Position fields and then sets only its own extra field, so any other
 * extra fields stay null. ToLocationData reads Screen back to override the orientation it was
 * given.
 */
using System;
using Plugin.Geolocator.Abstractions;
using Lanvatec.AppXam.Core.Classes;

namespace Lanvatec.AppXam.SensorLibrary.DTO
{
    public class DebugPosition : Position
    {
        public ScreenOrientationMode? Screen { get; set; }
        public DateTime? Received { get; set; }
        public bool? IsMock { get; set; }

        public DebugPosition()
        {
        }

        /// <summary>
        /// Re-tags an existing debug position with a screen orientation and keeps its Received
        /// time; IsMock is not copied and stays null.
        /// </summary>
        public DebugPosition(DebugPosition pos, ScreenOrientationMode screen)
        {
            this.Timestamp = pos.Timestamp;
            this.Longitude = pos.Longitude;
            this.Latitude = pos.Latitude;
            this.Altitude = pos.Altitude;
            this.Accuracy = pos.Accuracy;
            this.AltitudeAccuracy = pos.AltitudeAccuracy;
            this.Heading = pos.Heading;
            this.Speed = pos.Speed;
            this.Received = pos.Received;
            this.Screen = screen;
        }

        /// <summary>
        /// Used by SensorService for fixes from the real geolocator, with the receipt time in UTC.
        /// </summary>
        public DebugPosition(Position pos, DateTime received)
        {
            this.Timestamp = pos.Timestamp;
            this.Longitude = pos.Longitude;
            this.Latitude = pos.Latitude;
            this.Altitude = pos.Altitude;
            this.Accuracy = pos.Accuracy;
            this.AltitudeAccuracy = pos.AltitudeAccuracy;
            this.Heading = pos.Heading;
            this.Speed = pos.Speed;
            this.Received = received;
        }

        /// <summary>
        /// Used by SensorService for mock positions, which it publishes with isMock set to true.
        /// </summary>
        public DebugPosition(Position pos, bool isMock)
        {
            this.Timestamp = pos.Timestamp;
            this.Longitude = pos.Longitude;
            this.Latitude = pos.Latitude;
            this.Altitude = pos.Altitude;
            this.Accuracy = pos.Accuracy;
            this.AltitudeAccuracy = pos.AltitudeAccuracy;
            this.Heading = pos.Heading;
            this.Speed = pos.Speed;
            this.IsMock = isMock;
        }
    }
}
