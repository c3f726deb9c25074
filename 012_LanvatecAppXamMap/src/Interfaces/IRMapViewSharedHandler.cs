/*
 * Contract through which the platform renderer or host calls back into the shared map view. Most
 * members are notifications: a new style, user actions, camera and view state changes, moves,
 * rotation and tilt. Taps are checked against controls and clusters through calls that return
 * bool, and are passed on through EmitTap. Further members report my-location taps, ask whether
 * anyone listens for them, connect the data service to a database path and add controls.
 */
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.DTO.Mapbox;
using Lanvatec.AppXam.Map.Services;
using Lanvatec.Owin.Common.GeoJSON;

namespace Lanvatec.AppXam.Map.Interfaces
{
    /// <summary>
    /// Calls from the platform map renderer (or the host) into the shared RMapView.
    /// </summary>
    public interface IRMapViewSharedHandler
    {
        DataService DatabaseService { get; }
        void HandleNewStyle(MapboxStyle style);
        void HandleUserAction(RMapUserAction action);
        void HandleCameraPositionChange(RMapViewData position);
        void HandleViewStateChange(RMapViewData data);
        bool CheckControlTap(FeatureCollection<object, RMapTapProperties> data);
        bool CheckClusterTap(FeatureCollection<object, RMapTapProperties> data);
        void EmitTap(FeatureCollection<object, RMapTapProperties> data);
        void EmitMyLocationTap(RMapUserLocation data);
        bool HasAnyMyLocationListeners();
        void HandleMove(RMapLngLat lngLat);
        void HandleRotate(double heading);
        void HandleTilt(double tilt);
        void HandleInitialViewState();
        void HandleSetScreenCommand(string id, ScreenTapCommand command);
        void ConnectToDatabase(string path);
        void AddControls();
    }
}
