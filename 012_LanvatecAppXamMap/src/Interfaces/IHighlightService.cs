/*
 * Contract for highlight overlays on the platform map. Highlight takes any geometry, while the
 * drawing methods each take one shape with its matching options subclass. Lines may be single or
 * multi line strings, and circles have their own clearing call.
 */
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.Owin.Common.GeoJSON.Geometry;

namespace Lanvatec.AppXam.Map.Interfaces
{
    /// <summary>
    /// Highlight overlays of the platform map (see Services.HighlightService).
    /// </summary>
    public interface IHighlightService
    {
        void Highlight(IGeometry highlight, RMapHighlightOptions opts);
        void DrawMarker(Point point, RMapMarkerHighlightOptions opts);
        void DrawLine(LineString lineString, RMapLineHighlightOptions opts);
        void DrawLine(MultiLineString lineString, RMapLineHighlightOptions opts);
        void DrawCircle(Point point, RMapCircleHighlightOptions opts);
        void ClearCircles();
    }
}
