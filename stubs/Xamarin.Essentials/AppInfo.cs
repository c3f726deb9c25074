// Stand-in for Xamarin.Essentials AppInfo and VersionTracking: a light theme and the entry assembly's version.
using System;
using System.Linq;
using System.Reflection;

namespace Xamarin.Essentials
{
    public enum AppTheme
    {
        Unspecified,
        Light,
        Dark
    }

    public static class AppInfo
    {
        /// <summary>
        /// Always Light here; Xamarin.Essentials reads the device's current theme.
        /// </summary>
        public static AppTheme RequestedTheme { get; } = AppTheme.Light;

        /// <summary>
        /// Does nothing here, where Xamarin.Essentials opens the app's settings page.
        /// </summary>
        public static void ShowSettingsUI() { }
    }

    public static class VersionTracking
    {
        static readonly Version entryVersion = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);

        public static string CurrentVersion { get; } = $"{entryVersion.Major}.{entryVersion.Minor}.{Math.Max(entryVersion.Build, 0)}";

        public static string CurrentBuild { get; } = Math.Max(entryVersion.Revision, 0).ToString();

        /// <summary>Adds the current version and build to the histories kept in Preferences.</summary>
        public static void Track()
        {
            Append("VersionTracking.Versions", CurrentVersion);
            Append("VersionTracking.Builds", CurrentBuild);
        }

        static void Append(string key, string value)
        {
            var history = Preferences.Get(key, string.Empty).Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            if (!history.Contains(value))
                Preferences.Set(key, string.Join("|", history.Concat(new[] { value })));
        }
    }
}
