/*
 * Keeps the last real user location and the last debug user location, and announces each change
 * through events. Callers feed fixes in through the Handle methods and subscribers react to the
 * events. The Get methods return the stored fix, which is null until one arrives.
 */
using System;
using Lanvatec.AppXam.Map.DTO;

namespace Lanvatec.AppXam.Map.Services
{
    public class UserLocationService : MapboxService
    {
        /// <summary>
        /// Each event starts with an empty delegate, so it is never null when raised.
        /// </summary>
        public event EventHandler<RMapUserLocation> UserLocationChange = delegate { };
        public event EventHandler<RMapUserLocation> UserDebugLocationChange = delegate { };
        public event EventHandler UserDebugLocationClear = delegate { };


        private RMapUserLocation currLoc;
        private RMapUserLocation currDebugLoc;


        public void HandleNewUserLocation(RMapUserLocation location)
        {
            // A null fix is ignored: the stored value stays the same and no event fires.
            if (location != null)
            {
                currLoc = location;
                UserLocationChange?.Invoke(this, location);
            }
        }

        public RMapUserLocation GetLastUserLocation()
        {
            return currLoc;
        }



        public void HandleNewUserDebugLocation(RMapUserLocation location)
        {
            if (location != null)
            {
                currDebugLoc = location;
                UserDebugLocationChange?.Invoke(this, location);
            }
        }

        public void ClearUserDebugLocation()
        {
            currDebugLoc = null;
            // The event is raised with null as its args.
            UserDebugLocationClear?.Invoke(this, null);
        }

        public RMapUserLocation GetLastUserDebugLocation()
        {
            return currDebugLoc;
        }
    }
}
