/*
 * Builds the app's theme resources and gives typed access to them. Refresh swaps
 * Application.Current.Resources for a BaseTheme that merges either the dark or the light
 * dictionary, then raises ThemeChanged. Initialize runs Refresh once, hooks it to the platform's
 * theme-change event and then raises Init. The properties read the live dictionary on every
 * access, so after a Refresh they return values from the newly installed theme.
 */
using System;
using JallaTro.Resources.Themes;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JallaTro.Resources
{
    public class ResourcesManager
    {
        /// <summary>
        /// Each accessor casts the object it looks up, so a key missing from the merged
        /// dictionaries, or one holding another type, fails only when it is read.
        /// </summary>
        public Color ColorRed => (Color)Application.Current.Resources["ColorRed"];
        public Color ColorOrange => (Color)Application.Current.Resources["ColorOrange"];
        public Color ColorOrangeLineEvent => (Color)Application.Current.Resources["ColorOrangeLineEvent"];
        public Color ColorYellow => (Color)Application.Current.Resources["ColorYellow"];
        public Color ColorGreen => (Color)Application.Current.Resources["ColorGreen"];
        public Color ColorGray => (Color)Application.Current.Resources["ColorGray"];
        public Color ColorBlue => (Color)Application.Current.Resources["ColorBlue"];
        public Color ColorSYRETECBlue => (Color)Application.Current.Resources["ColorSYRETECBlue"];
        
        public Color ShortcutsColor => (Color)Application.Current.Resources["ShortcutsColor"];
        
        public Color BackgroundColor => (Color)Application.Current.Resources["BackgroundColor"];
        public Color SurfaceColor => (Color)Application.Current.Resources["SurfaceColor"];
        public Color SeparatorColor => (Color)Application.Current.Resources["SeparatorColor"];

        public Color TextColor1 => (Color)Application.Current.Resources["TextColor1"];
        public Color TextColor2 => (Color)Application.Current.Resources["TextColor2"];
        public Color TextColor3 => (Color)Application.Current.Resources["TextColor3"];

        public Color UnselectedRoute => (Color)Application.Current.Resources["UnselectedRoute"];
        public Color UnselectedRouteRed => (Color)Application.Current.Resources["UnselectedRouteRed"];
        public Color UnselectedRouteOrange => (Color)Application.Current.Resources["UnselectedRouteOrange"];
        
        public string KontraVoznjaSettingsIcon => (string)Application.Current.Resources["KontraVoznjaSettingsIcon"];

        public event EventHandler Init
        {
            add => _init += value;

            remove => _init -= value;
        }

        public event EventHandler<OSAppTheme> ThemeChanged
        {
            add => _themeChanged += value;

            remove => _themeChanged -= value;
        }

        public void Initialize()
        {
            Refresh();

            // Refresh reads UserAppTheme, not the requested theme, so this handler reapplies the
            // user setting whenever the system theme changes.
            Application.Current.RequestedThemeChanged += (s, a) =>
            {
                Refresh();
            };

            // Init is raised after the first Refresh, so its handlers find the resources already
            // installed.
            _init(this, null);
        }

        public void Refresh()
        {
            var userTheme = Application.Current.UserAppTheme;

            BaseTheme theme = new BaseTheme();
            // Any value other than Dark, including Unspecified, selects the light dictionary.
            ResourceDictionary themeDictionary = userTheme == OSAppTheme.Dark ? (ResourceDictionary)new DarkTheme() : new LightTheme();
            theme.MergedDictionaries.Add(themeDictionary);
            Application.Current.Resources = theme;
            // Subscribers only ever receive Dark or Light.
            _themeChanged(this, userTheme == OSAppTheme.Dark ? OSAppTheme.Dark : OSAppTheme.Light);
        }

        /// <summary>
        /// Because these start as empty handlers, the events can be invoked without a null check
        /// when nobody has subscribed.
        /// </summary>
        private EventHandler _init = (a, b) => { };
        private EventHandler<OSAppTheme> _themeChanged = (a, b) => { };
    }
}
