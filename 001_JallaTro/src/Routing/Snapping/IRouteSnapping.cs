using JallaTro.Data.DTO;
using JallaTro.Data.UserRoute;
using Lanvatec.AppXam.Core.Interfaces;
using System.Collections.Generic;

namespace JallaTro.Routing.Snapping
{
    /// <summary>
    /// Snaps user locations onto a route of type T, keeping a time-limited history of recent
    /// points.
    /// </summary>
    public interface IRouteSnapping<T> where T : UserRouteBase
    {
        T Route { get; }

        /// <summary>
        /// Cas, ki ga vzamemo za zgodovino pri risanju novih točk
        /// </summary>
	    uint SnapHistoryTimeLength { get; set; }

        /// <summary>
        /// Zadnja lokacija, ki smo jo uspešno poslali na server
        /// </summary>
        RouteSnapPoint LastSnapPoint { get; }

        /// <summary>
        /// Zadnja stacionaža uporabnika
        /// </summary>
        double LastSnapRouteStacionaza { get; }

        /// <summary>
        /// Zadnjih x-sekund zapisov lokacij uporabnika
        /// </summary>
        List<LocationSnapPoint> SnapHistory { get; }

        /// <summary>
        /// Loads the route that later Snap calls are matched against.
        /// </summary>
        void LoadRouteData(T route);

        /// <summary>
        /// Accuracy is passed with the coordinates and can return several snap points for one
        /// location.
        /// </summary>
        IEnumerable<RouteSnapPoint> Snap(double longitude, double latitude, double accuracy);

        double GetFraction(ILocationData location);
    }
}
