// Stand-in for Xamarin.Essentials DeviceInfo: describes the machine the host runs on.
using System;

namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform
    {
        readonly string name;

        DevicePlatform(string name) => this.name = name;

        public static DevicePlatform Unknown { get; } = new DevicePlatform("Unknown");

        public override string ToString() => name ?? "Unknown";
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Always Unknown in this stub; on a phone Xamarin.Essentials reports the actual platform,
        /// such as Android.
        /// </summary>
        public static DevicePlatform Platform { get; } = DevicePlatform.Unknown;

        public static Version Version { get; } = Environment.OSVersion.Version;

        public static string VersionString { get; } = Environment.OSVersion.Version.ToString();

        public static string Manufacturer { get; } = Environment.MachineName;
    }
}
