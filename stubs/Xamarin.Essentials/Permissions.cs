// Stand-in for Xamarin.Essentials Permissions: the status of each permission is set by the host (default Granted).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        static readonly Dictionary<Type, PermissionStatus> statuses = new Dictionary<Type, PermissionStatus>();

        public static void SetStatus<TPermission>(PermissionStatus status) where TPermission : BasePermission
        {
            lock (statuses)
                statuses[typeof(TPermission)] = status;
        }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            lock (statuses)
                return Task.FromResult(statuses.TryGetValue(typeof(TPermission), out var status) ? status : PermissionStatus.Granted);
        }

        /// <summary>No prompt off the phone: the answer is the status the host set.</summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
            => CheckStatusAsync<TPermission>();

        public abstract class BasePermission
        {
        }

        public class LocationWhenInUse : BasePermission
        {
        }

        public class LocationAlways : BasePermission
        {
        }
    }
}
