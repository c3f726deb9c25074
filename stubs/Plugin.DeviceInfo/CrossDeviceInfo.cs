// Stand-in for Xam.Plugin.DeviceInfo: describes the machine the host runs on; the host may override each value.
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
        public string Id { get; set; } = new Guid(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName))).ToString();

        public string Model { get; set; } = Environment.MachineName;

        public string Version { get; set; } = Environment.OSVersion.Version.ToString();
    }
}
