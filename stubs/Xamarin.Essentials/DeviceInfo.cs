// Stand-in for Xamarin.Essentials DeviceInfo: describes the machine the host runs on; the host may override each value.
using System;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public static DevicePlatform Create(string platform) => new DevicePlatform(platform);

        public override string ToString() => name ?? "Unknown";
    }

    public static class DeviceInfo
    {
        public static DevicePlatform Platform { get; set; } = DevicePlatform.Unknown;

        public static Version Version { get; set; } = Environment.OSVersion.Version;

        public static string VersionString { get; set; } = Environment.OSVersion.Version.ToString();

        public static string Manufacturer { get; set; } = Environment.MachineName;
    }
}
