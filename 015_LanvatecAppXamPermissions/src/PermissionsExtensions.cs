namespace Lanvatec.AppXam.Permissions
{
    using Xamarin.Essentials;

    public static class PermissionsExtensions
    {
        /// <summary>
        /// Only Granted maps to true; every other status, such as Disabled, counts as not granted.
        /// </summary>
        public static bool ToBool(this PermissionStatus status)
        {
            return status == PermissionStatus.Granted;
        }
    }
}
