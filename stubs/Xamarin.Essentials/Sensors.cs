// Stand-in for Xamarin.Essentials Accelerometer and OrientationSensor: readings come from the host through Push.
using System;
using System.Numerics;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Only Default here; the real enum also has UI, Game and Fastest.
    /// </summary>
    public enum SensorSpeed
    {
        Default
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public readonly struct AccelerometerData
    {
        public AccelerometerData(double x, double y, double z) => Acceleration = new Vector3((float)x, (float)y, (float)z);

        /// <summary>In g units.</summary>
        public Vector3 Acceleration { get; }
    }

    public class AccelerometerChangedEventArgs : EventArgs
    {
        public AccelerometerChangedEventArgs(AccelerometerData reading) => Reading = reading;

        public AccelerometerData Reading { get; }
    }

    public static class Accelerometer
    {
        public static bool IsMonitoring { get; private set; }

        public static event EventHandler<AccelerometerChangedEventArgs> ReadingChanged;

        /// <summary>
        /// Ignores the speed and never throws; Xamarin.Essentials throws InvalidOperationException
        /// when already monitoring and FeatureNotSupportedException without the sensor.
        /// </summary>
        public static void Start(SensorSpeed sensorSpeed) => IsMonitoring = true;

        public static void Stop() => IsMonitoring = false;

        /// <summary>Delivers a reading; it is dropped unless monitoring.</summary>
        public static void Push(AccelerometerData reading)
        {
            if (IsMonitoring)
                ReadingChanged?.Invoke(null, new AccelerometerChangedEventArgs(reading));
        }
    }

    public readonly struct OrientationSensorData
    {
        public OrientationSensorData(double x, double y, double z, double w) => Orientation = new Quaternion((float)x, (float)y, (float)z, (float)w);

        public Quaternion Orientation { get; }
    }

    public class OrientationSensorChangedEventArgs : EventArgs
    {
        public OrientationSensorChangedEventArgs(OrientationSensorData reading) => Reading = reading;

        public OrientationSensorData Reading { get; }
    }

    public static class OrientationSensor
    {
        public static bool IsMonitoring { get; private set; }

        public static event EventHandler<OrientationSensorChangedEventArgs> ReadingChanged;

        /// <summary>
        /// Differs from the real Start as Accelerometer.Start does.
        /// </summary>
        public static void Start(SensorSpeed sensorSpeed) => IsMonitoring = true;

        public static void Stop() => IsMonitoring = false;

        /// <summary>Delivers a reading; it is dropped unless monitoring.</summary>
        public static void Push(OrientationSensorData reading)
        {
            if (IsMonitoring)
                ReadingChanged?.Invoke(null, new OrientationSensorChangedEventArgs(reading));
        }
    }
}
