using JallaTro.Localization.Interfaces;
using NLog;
using System;
using System.Globalization;
using System.Threading;

namespace JallaTro.Droid.Managers.Localization
{
    public class DroidLocalizationManager : ILocalizationManager
    {
        private Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Sets both the current thread and the defaults for new threads, so threads started later
        /// use the same culture.
        /// </summary>
        public void SetUICultureInfo(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
            logger.Debug("Changed Android culture info to: " + ci.Name);
        }

        /// <summary>
        /// Tries the mapped device locale, then its language-level fallback, then "en"; it never
        /// returns null.
        /// </summary>
        public CultureInfo GetLocalCultureInfo()
        {
            string androidLocale = "en-us";

            Java.Util.Locale androidJavaLocale = Java.Util.Locale.Default;
            // Java locales use underscores, so "sl_SI" becomes "sl-SI" before mapping.
            androidLocale = AndroidToDotnetLanguage(androidJavaLocale.ToString().Replace("_", "-"));

            CultureInfo ci = null;
            try
            {
                ci = new CultureInfo(androidLocale);
            }
            catch (CultureNotFoundException cnfe)
            {
                try
                {
                    // For example "gsw-CH" narrows to its language code "gsw", which maps to
                    // "de-CH".
                    var fallback = ToDotnetFallbackLanguage(new PlatformCulture(androidLocale));
                    logger.Warn(androidLocale + " failed, trying " + fallback + " (" + cnfe.Message + ")");
                    ci = new CultureInfo(fallback);
                }
                catch (CultureNotFoundException cnfe2)
                {
                    logger.Warn(androidLocale + " couldn't be set, using 'en' (" + cnfe2.Message + ")");
                    ci = new CultureInfo("en");
                }
            }
            return ci;
        }



        /// <summary>
        /// Rewrites device locale codes that .NET does not accept; any other code passes through
        /// unchanged.
        /// </summary>
        private string AndroidToDotnetLanguage(string androidLanguage)
        {
            logger.Debug("Android Language:" + androidLanguage);

            var netLanguage = androidLanguage;
            switch (androidLanguage)
            {

                case "ms-BN":   // "Malaysian (Brunei)" not supported .NET culture
                case "ms-MY":   // "Malaysian (Malaysia)" not supported .NET culture
                case "ms-SG":   // "Malaysian (Singapore)" not supported .NET culture
                    netLanguage = "ms"; // closest supported
                    break;
                case "in-ID":   // "Indonesian (Indonesia)" has different code in  .NET 
                    netLanguage = "id-ID"; // correct code for .NET
                    break;
                case "gsw-CH":  // "Schwiizertüütsch (Swiss German)" not supported .NET culture
                    netLanguage = "de-CH"; // closest supported
                    break;
                case "en-SI":  // "Slovenian (Slovenia)" in Oreo was en-SI
                    netLanguage = "sl-SI"; // fix for en-SI (should be Slovenian): https://bugzilla.xamarin.com/show_bug.cgi?id=46651
                    break;
            }

            logger.Debug(".NET Language/Locale:" + netLanguage);

            return netLanguage;
        }

        /// <summary>
        /// Returns the bare language code, except "gsw", which becomes "de-CH".
        /// </summary>
        private string ToDotnetFallbackLanguage(PlatformCulture platCulture)
        {
            // Fallback
            logger.Debug(".NET Fallback Language:" + platCulture.LanguageCode); 
            
            var netLanguage = platCulture.LanguageCode; // use the first part of the identifier (two chars, usually);
            switch (platCulture.LanguageCode)
            {
                case "gsw":
                    netLanguage = "de-CH"; // equivalent to German (Switzerland) for this app
                    break;
            }

            logger.Debug(".NET Fallback Language/Locale:" + netLanguage + " (application-specific)");

            return netLanguage;
        }
    }
}
