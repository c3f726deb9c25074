/*
 * Holds app configuration in three groups: user choices and prompt state that survive restarts,
 * endpoints built from ServerUrl, and fixed thresholds and sizes. The persisted properties are
 * kept in an in-memory dictionary through Get and Set, keyed by the calling property's name, which
 * is also the Preferences key. The constructor loads them from Preferences. Nothing is written
 * back until Save is called, except the installation id created on first run. Strings are stored
 * as they are and every other type as JSON, and each Set raises PropertyChanged for bound views.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using JallaTro.Audio;
using JallaTro.Data.DTO;
using Lanvatec.Owin.Common.GeoJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JallaTro.Settings
{
    /// <summary>
    /// App settings: server URLs derived from ServerUrl, fixed thresholds, and user choices kept in
    /// Preferences.
    /// </summary>
    public class Settings : INotifyPropertyChanged, Lanvatec.AppXam.Core.Interfaces.ISettings
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each entry must be the name of a public property of this class, because the constructor
        /// reads the property's type by reflection to deserialize its stored text.
        /// </summary>
        private static readonly string[] Persisted =
        {
            nameof(MonitorLocation), nameof(AutoPlayNaPoti), nameof(DashboardHome), nameof(DriveMode), nameof(GovorecPlayDogodki),
            nameof(OverrideAudioVolume), nameof(AudioVolume), nameof(KontraVoznjaPrompted), nameof(NewApplicationPrompted), nameof(PrivacyPolicyAccepted),
            nameof(TermsOfServiceAccepted), nameof(SpecialWarningShown), nameof(SurveyPromptReset), nameof(SurveyPrompted),
            nameof(SendNotifications), nameof(SendRoutesNotifications), nameof(SendEmailNotifications), nameof(SendMobileNotifications),
            nameof(GDPRLastPrompted), nameof(SurveyLastPrompted), nameof(Theme), nameof(GovorecTone), nameof(Language),
            nameof(HomeLocationNew), nameof(WorkLocationNew), nameof(RecentSearches), nameof(RouteFcdColors), nameof(AppVersion), nameof(InstalationId)
        };

        /// <summary>
        /// Holds only values that were loaded or set. For a missing key the getter returns its
        /// default, and Save skips the key, leaving its stored entry as it was.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public Settings()
        {
            foreach (var key in Persisted)
            {
                // Everything is stored as text. Null means nothing is stored, so the key stays out
                // of the dictionary and the property keeps its default.
                var stored = Preferences.Get(key, (string)null);
                if (stored == null)
                    continue;
                var type = GetType().GetProperty(key).PropertyType;
                // String properties take the text as it is. Any other type is JSON deserialized
                // into the property's type, e.g. the bool true stored as the text true, or a
                // feature stored as its full JSON object.
                _values[key] = type == typeof(string) ? stored : JsonConvert.DeserializeObject(stored, type);
            }
            // On first run, or after the stored id was removed, a new GUID is made and written at
            // once rather than waiting for Save, so the id is kept even if Save is never called.
            if (InstalationId == null)
            {
                InstalationId = Guid.NewGuid().ToString();
                Preferences.Set(nameof(InstalationId), InstalationId);
            }
        }

        /// <summary>
        /// Setters change only memory; this writes every persisted value, one entry per property.
        /// </summary>
        public void Save()
        {
            foreach (var key in Persisted)
            {
                // Keys that were never loaded or set are skipped, so their Preferences entries are
                // neither overwritten nor removed.
                if (!_values.TryGetValue(key, out var value))
                    continue;
                // A property set to null has its entry removed, so the next load falls back to the
                // getter's default. Otherwise strings are written as they are and other values as
                // JSON, matching how the constructor reads them back.
                if (value == null)
                    Preferences.Remove(key);
                else
                    Preferences.Set(key, value as string ?? JsonConvert.SerializeObject(value));
            }
        }

        /// <summary>
        /// Returns the stored value cast to T, or defaultValue when the key is absent. The key
        /// defaults to the calling property's name through CallerMemberName, so each property
        /// passes only its default.
        /// </summary>
        private T Get<T>(T defaultValue = default, [CallerMemberName] string key = null) =>
            _values.TryGetValue(key, out var value) ? (T)value : defaultValue;

        /// <summary>
        /// Changes memory only and raises PropertyChanged with the property's name every time, even
        /// when the value is the same.
        /// </summary>
        private void Set<T>(T value, [CallerMemberName] string key = null)
        {
            _values[key] = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(key));
        }

        // Persisted user choices and prompt state.
        public bool MonitorLocation { get => Get(false); set => Set(value); }
        /// <summary>
        /// Unlike most flags here, AutoPlayNaPoti, DriveMode and GovorecPlayDogodki read true until
        /// a value is stored.
        /// </summary>
        public bool AutoPlayNaPoti { get => Get(true); set => Set(value); }
        public bool DashboardHome { get => Get(false); set => Set(value); }
        public bool DriveMode { get => Get(true); set => Set(value); }
        public bool GovorecPlayDogodki { get => Get(true); set => Set(value); }
        public bool OverrideAudioVolume { get => Get(false); set => Set(value); }
        /// <summary>The audio volume in percent, applied while OverrideAudioVolume is on.</summary>
        public double AudioVolume { get => Get(100d); set => Set(value); }
        public bool KontraVoznjaPrompted { get => Get(false); set => Set(value); }
        public bool NewApplicationPrompted { get => Get(false); set => Set(value); }
        public bool PrivacyPolicyAccepted { get => Get(false); set => Set(value); }
        public bool TermsOfServiceAccepted { get => Get(false); set => Set(value); }
        public bool SpecialWarningShown { get => Get(false); set => Set(value); }
        public bool SurveyPromptReset { get => Get(false); set => Set(value); }
        public bool SurveyPrompted { get => Get(false); set => Set(value); }
        public bool SendNotifications { get => Get(false); set => Set(value); }
        public bool SendRoutesNotifications { get => Get(false); set => Set(value); }
        public bool SendEmailNotifications { get => Get(false); set => Set(value); }
        public bool SendMobileNotifications { get => Get(false); set => Set(value); }
        public DateTime GDPRLastPrompted { get => Get(DateTime.MinValue); set => Set(value); }
        public DateTime SurveyLastPrompted { get => Get(DateTime.MinValue); set => Set(value); }
        public OSAppTheme Theme { get => Get(OSAppTheme.Unspecified); set => Set(value); }
        public GovorecTone GovorecTone { get => Get(GovorecTone.Default); set => Set(value); }
        public int Language { get => Get(0); set => Set(value); }
        /// <summary>
        /// Stored as the JSON of the whole feature. Null until set, and setting null removes the
        /// entry on the next Save.
        /// </summary>
        public Feature<GCFeatureProperties> HomeLocationNew { get => Get<Feature<GCFeatureProperties>>(); set => Set(value); }
        public Feature<GCFeatureProperties> WorkLocationNew { get => Get<Feature<GCFeatureProperties>>(); set => Set(value); }
        public GCResponse RecentSearches { get => Get<GCResponse>(); set => Set(value); }
        public JArray RouteFcdColors { get => Get<JArray>(); set => Set(value); }
        public string AppVersion { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Filled by the constructor when absent, so it is non-null after construction unless it is
        /// later set to null.
        /// </summary>
        public string InstalationId { get => Get<string>(); set => Set(value); }

        // Server: every URL below derives from ServerUrl (no trailing slash).
        public string ServerUrl { get; set; } = "http://127.0.0.1:5080";
        /// <summary>
        /// Not derived from ServerUrl and not given a value here, so it is null unless assigned.
        /// </summary>
        public string BaseUrl { get; set; }
        /// <summary>
        /// Each endpoint is built on every read, so assigning ServerUrl moves all of them at once,
        /// e.g. a ServerUrl "X" gives AggUrl "X/agg".
        /// </summary>
        public string AggUrl => $"{ServerUrl}/agg";
        public string LoginUrl => $"{ServerUrl}/token";
        public string ExternalLoginUrl => $"{ServerUrl}/token/external";
        public string RegisterUrl => $"{ServerUrl}/account/register";
        public string PasswordResetUrl => $"{ServerUrl}/account/reset";
        public string UserUrl => $"{ServerUrl}/account/user";
        public string RoleUrl => $"{ServerUrl}/account/role";
        public string MojeUrl => $"{ServerUrl}/moje";
        public string PotiUrl => $"{ServerUrl}/poti";
        public string UcUrl => $"{ServerUrl}/uc";
        public string GeocodingSearchUrl => $"{ServerUrl}/gc/search";
        public string TravelTimesCustomUrl => $"{ServerUrl}/traveltimes/custom";
        public string RoutingUrl => $"{ServerUrl}/routing/route";
        public string RouteStatusUrl => $"{ServerUrl}/routing/status";
        public string MostProbableRouteUrl => $"{ServerUrl}/routing/mostprobable";
        public string RouteTravelTimeUrl => $"{ServerUrl}/routing/traveltime";
        public string GovorecToUrl => $"{ServerUrl}/govorec/to";
        public string BurjaArchiveUrl => $"{ServerUrl}/burja/archive";
        public string MapStyleUrl => $"{ServerUrl}/map/style.json";
        public string LegalInfoUrl => $"{ServerUrl}/legal";
        public string KolofonUrl => $"{ServerUrl}/kolofon";
        public string LanvatecUrl => $"{ServerUrl}/about";
        public string SurveyUrl => $"{ServerUrl}/survey";
        public string VinjeteEVinjeteInfoUrl => $"{ServerUrl}/vinjete/evinjeta";
        public string VinjeteSeznamIzmerjenihVozilUrl => $"{ServerUrl}/vinjete/vozila";
        public string GoogleAuthUrl => $"{ServerUrl}/oauth/google";
        public string FacebookAuthUrl => $"{ServerUrl}/oauth/facebook";
        public string MapEventReportUrl => $"{ServerUrl}/hubs/reports";
        public string LogUrl => $"{ServerUrl}/log";
        public string LocationRecordUrl => $"{ServerUrl}/dc/test.xamarin.location";
        public string LandingEn => $"{ServerUrl}/landing/en";
        public string LandingSl => $"{ServerUrl}/landing/sl";

        /// <summary>
        /// The text is percent-escaped with Uri.EscapeDataString, and null sends an empty text. The
        /// tone is sent as its enum's integer value, e.g. text "a b" and a tone of value 2 give
        /// text=a%20b&amp;tone=2.
        /// </summary>
        public string GovorecText2Mp3Url(string text, GovorecTone tone) =>
            $"{ServerUrl}/govorec/text2mp3?text={Uri.EscapeDataString(text ?? string.Empty)}&tone={(int)tone}";

        // Sign-in: redirects use the app's own callback schemes.
        public string GoogleClientId { get; set; } = "jallatro-app";
        public string GoogleRedirectUri { get; set; } = "si.syretec.jallatro:/oauth2redirect";
        public string FacebookAppId { get; set; } = "jallatro-app";
        public string FacebookRedirectUri { get; set; } = "fbjallatro-app://authorize";
        /// <summary>
        /// No default, so it is null unless assigned.
        /// </summary>
        public string[] LoginRoles { get; set; }
        public string CITSTesterRole { get; set; } = "CITSTester";
        public string AnonLSKey { get; set; } = "AnonUserData";

        // Client identity sent with aggregator requests.
        public string RunId { get; set; } = Guid.NewGuid().ToString();
        /// <summary>
        /// Read from the device once, when the object is built. RunId, above it, is likewise a new
        /// GUID for each Settings instance and is not persisted, unlike InstalationId.
        /// </summary>
        public string DeviceManufacturer { get; set; } = DeviceInfo.Manufacturer;
        public string Application { get; set; } = "JallaTro";
        public int ModelVersion { get; set; } = 1;
        public string DatabaseFileName { get; set; } = "jallatro.db3";
        /// <summary>
        /// Maps a display name to a locale code. "Auto" maps to an empty string rather than to a
        /// locale.
        /// </summary>
        public Dictionary<string, string> LanguageDictionary { get; set; } = new Dictionary<string, string>
        {
            ["Auto"] = string.Empty,
            ["Slovenščina"] = "sl_SI",
            ["English"] = "en_US"
        };

        // Timing (ms unless named otherwise) and sizes.
        public double RefreshInterval { get; set; } = 300000;
        /// <summary>
        /// A TimeSpan, not a count of milliseconds like the numbers around it.
        /// </summary>
        public TimeSpan ContentTimeout { get; set; } = TimeSpan.FromSeconds(15);
        public int RouteStatusUpdateInterval { get; set; } = 60000;
        /// <summary>
        /// Unsigned, unlike the other millisecond intervals, so it can't hold a negative threshold.
        /// </summary>
        public uint RouteRecalculationTimeThreshold { get; set; } = 30000;
        public int NavigationNotificationDuration { get; set; } = 10000;
        public TimeSpan EnterDrivingModeOverThresholdAfterUserAction { get; set; } = TimeSpan.FromSeconds(30);
        public double EnterDrivingModeOverThresholdSpeed { get; set; } = 30;
        public double MaxTravelTimeOnEventAgeS { get; set; } = 300;
        public TimeSpan KontraVoznjaLocationAgeThreshold { get; set; } = TimeSpan.FromMinutes(5);
        public string KontraVoznjaKey { get; set; } = "kontravoznja";
        public double MapLocationFocusMinZoom { get; set; } = 14;
        public int MapFeaturesIdentifyMaxCount { get; set; } = 10;
        public int MaxRecentSearches { get; set; } = 10;
        public int MaxSearchResults { get; set; } = 20;
        public double NavigationOverlayMinSize { get; set; } = 120;
        /// <summary>
        /// The first anchor is the same 120 as NavigationOverlayMinSize.
        /// </summary>
        public List<double> NavigationOverlayAnchors { get; set; } = new List<double> { 120, 300 };
        public double ReportEventOverlayMinSize { get; set; } = 60;
        public double ReportEventOverlayPortraitMaxSize { get; set; } = 320;
        public double ReportEventOverlayLandscapeMaxSize { get; set; } = 220;
        public double ReportEventOverlayPortraitWidth { get; set; } = 360;
        public double ReportEventOverlayLandscapeWidth { get; set; } = 400;
        public double EventNotificationOverlayMaxSize { get; set; } = 200;
    }
}
