// Stand-in for Xamarin.Essentials AppInfo and VersionTracking: theme and version are set by the host.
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
        public static AppTheme RequestedTheme { get; set; } = AppTheme.Light;

        /// <summary>Raised when the app asks to open its system settings page.</summary>
        public static event EventHandler SettingsUIShown;

        public static void ShowSettingsUI() => SettingsUIShown?.Invoke(null, EventArgs.Empty);
    }

    public static class VersionTracking
    {
        static readonly Version entryVersion = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(1, 0, 0, 0);

        public static string CurrentVersion { get; set; } = $"{entryVersion.Major}.{entryVersion.Minor}.{Math.Max(entryVersion.Build, 0)}";

        public static string CurrentBuild { get; set; } = Math.Max(entryVersion.Revision, 0).ToString();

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
