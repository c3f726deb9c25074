/*
 * Turns a style URL into an asset URL made from its last path segment; with no slash in it, the
 * whole string is kept.
 */
using System;

namespace Lanvatec.AppXam.Map.Extensions
{
    public static class StyleExtensions
    {
        public static string ToLocalStyleAssetsUrl(this string onlineStyleUrl)
        {
            var lastSlashIndex = onlineStyleUrl.LastIndexOf('/');
            var localStyleName = onlineStyleUrl.Substring(lastSlashIndex + 1);
            return $"asset://{localStyleName}";
        }
    }
}
