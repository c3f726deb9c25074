/*
 * Contract for driving the platform map camera: panning, rotating and fitting, each with its own
 * options type, plus tilt enabling, pushing view data, testing whether a point is in view, and
 * reading or setting the relative center.
 */
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.Owin.Common.GeoJSON.Geometry;

namespace Lanvatec.AppXam.Map.Interfaces
{
    /// <summary>
    /// Camera of the platform map.
    /// </summary>
    public interface ICameraService
    {
        bool TiltEnabled { get; set; }
        RMapCameraRelativeCenter RelativeCenter { get; }
        void Pan(RMapPanPosition pos, RMapPanPositionOptions opts);
        void RotateTo(double heading, RMapRotateOptions opts);
        void FitTo(RMapFitToPosition pos, RMapFitToPositionOptions opts);
        void SetViewData(RMapViewData data);
        bool IsLocationInView(Point point);
        void SetRelativeCenter(RMapCameraRelativeCenter center);
    }
}
