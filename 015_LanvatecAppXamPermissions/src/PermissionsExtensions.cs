namespace Lanvatec.AppXam.Permissions
{
    using Xamarin.Essentials;

    public static class PermissionsExtensions
    {
        /// <summary>
        /// Only Denied and Unknown map to false. Every other status counts as granted.
        /// </summary>
        public static bool ToBool(this PermissionStatus status)
        {
            return status != PermissionStatus.Denied &&
                   status != PermissionStatus.Unknown;
        }
    }
}
