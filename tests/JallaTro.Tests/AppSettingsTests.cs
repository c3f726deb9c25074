using System;
using System.IO;
using JallaTro.Audio;
using JallaTro.Data.DTO;
using Lanvatec.Owin.Common.GeoJSON;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace JallaTro.Tests
{
    public class AppSettingsTests
    {
        [Fact]
        public void SavedSettingsAreReadBackAndUnsavedChangesAreNot()
        {
            var shared = Preferences.FilePath;
            Preferences.FilePath = Path.Combine(Path.GetTempPath(), $"jallatro-settings-{Guid.NewGuid():N}.json");
            try
            {
                var prompted = new DateTime(2026, 3, 4, 5, 6, 7, DateTimeKind.Utc);
                var settings = new Settings.Settings
                {
                    MonitorLocation = true,
                    Theme = OSAppTheme.Dark,
                    GovorecTone = GovorecTone.Male,
                    Language = 2,
                    GDPRLastPrompted = prompted,
                    AppVersion = "v.1.2",
                    HomeLocationNew = new Feature<GCFeatureProperties>(new GCFeatureProperties { Title = "Home" })
                };
                settings.Save();
                settings.DriveMode = !settings.DriveMode;

                var loaded = new Settings.Settings();

                Assert.True(loaded.MonitorLocation);
                Assert.Equal(OSAppTheme.Dark, loaded.Theme);
                Assert.Equal(GovorecTone.Male, loaded.GovorecTone);
                Assert.Equal(2, loaded.Language);
                Assert.Equal(prompted, loaded.GDPRLastPrompted);
                Assert.Equal("v.1.2", loaded.AppVersion);
                Assert.Equal("Home", loaded.HomeLocationNew.properties.Title);
                Assert.Equal(settings.InstalationId, loaded.InstalationId);
                Assert.NotEqual(settings.DriveMode, loaded.DriveMode);
            }
            finally
            {
                Preferences.FilePath = shared;
            }
        }
    }
}
