/*
 * Translates resource keys into text for the culture set on AppResources, caching each lookup per
 * key and culture in a shared concurrent dictionary; Localize returns the key itself whenever no
 * translation is found or an error occurs.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Resources;
using NLog;

namespace JallaTro.Localization.Manager
{
    public static class LocalizationManager
    {
        private static Logger logger;
        private static ConcurrentDictionary<string, string> cache;
        private static ResourceManager rm;

        static LocalizationManager()
        {
            logger = LogManager.GetCurrentClassLogger();
            cache = new ConcurrentDictionary<string, string>();
            rm = new ResourceManager(typeof(AppResources));
        }

        public static string Localize(this string value)
        {
            if (value == null)
            {
                return String.Empty;
            }

            try
            {
                var culture = AppResources.Culture;

                if(culture != null)
                {
                    // The culture name in the key keeps translations apart per culture: key "Save"
                    // under "sl-SI" is cached as "Save||sl-SI".
                    string ciName = value + "||" + culture.Name;

                    if (!cache.ContainsKey(ciName))
                    {
                        // A missing resource is cached as null, so later calls skip the
                        // ResourceManager and fall through to returning the key.
                        cache.TryAdd(ciName, rm.GetString(value, culture));
                    }

                    if (cache.TryGetValue(ciName, out string retVal) && retVal != null)
                    {
                        return retVal;
                    }

                    // in case no value is set for the current language, return just the key string
                    return value;
                }

                return value;
            }
            catch (Exception ex)
            {
                logger.Error(ex, String.Format("Error localizing value: {0}", value));
                return value;
            }
        }

        public static bool IsSlovenian(this CultureInfo ci)
        {
            // Matches any culture whose name begins with "sl", neutral or specific, in either
            // letter case.
            return (ci != null && !String.IsNullOrWhiteSpace(ci.Name) && ci.Name.ToLower().StartsWith("sl"));
        }
    }
}
