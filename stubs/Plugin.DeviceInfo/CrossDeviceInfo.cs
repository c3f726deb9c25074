// Stand-in for Xam.Plugin.DeviceInfo: describes the machine the host runs on.
using System;
using System.Security.Cryptography;
using System.Text;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        static readonly Lazy<DeviceInfoImplementation> implementation = new Lazy<DeviceInfoImplementation>(() => new DeviceInfoImplementation());

        public static bool IsSupported => true;

        public static DeviceInfoImplementation Current => implementation.Value;
    }

    public class DeviceInfoImplementation
    {
        /// <summary>Stable per machine: derived from the machine name.</summary>
        public string Id { get; } = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).ToString();

        public string Model { get; } = Environment.MachineName;

        public string Version { get; } = Environment.OSVersion.Version.ToString();
    }
}
