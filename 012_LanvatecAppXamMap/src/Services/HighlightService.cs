/*
 * Highlights one geometry at a time on the map: a point becomes a marker or a circle, and line
 * strings and multi line strings become lines. Highlight converts coordinates from any projection
 * name other than EPSG:4326 through GisHelper, clears the previous highlight of the same kind,
 * then calls the abstract Draw method that a subclass supplies. A null geometry clears markers and
 * lines. Errors are logged and swallowed. The layer ids, source ids and key names are fixed
 * strings shared with subclasses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Lanvatec.AppXam.Map.Services;

namespace Lanvatec.AppXam.Map.Services
{
    public abstract class HighlightService : MapboxService
    {
        /// <summary>
        /// Used only by Pan, to move the camera.
        /// </summary>
        private readonly ICameraService _cameraService;
        public abstract void DrawMarker(Point point, RMapMarkerHighlightOptions opts);
        public abstract void ClearMarkers();

        public abstract void DrawLine(LineString lineString, RMapLineHighlightOptions opts);
        public abstract void DrawLine(MultiLineString lineString, RMapLineHighlightOptions opts);
        public abstract void ClearLines();

        public abstract void DrawCircle(Point point, RMapCircleHighlightOptions opts);
        public abstract void ClearCircles();


        /// <summary>
        /// Each layer uses the same id string as its source.
        /// </summary>
        protected string MarkersLayerId => "rm2-highlights-markers";
        protected string MarkersSourceId => "rm2-highlights-markers";

        protected string LinesLayerId => "rm2-highlights-lines";
        protected string LinesSourceId => "rm2-highlights-lines";

        protected string CirclesLayerId => "rm2-highlights-circles";
        protected string CirclesSourceId => "rm2-highlights-circles";

        /// <summary>
        /// Fixed names under which the marker, line and circle styling values are keyed; they are
        /// static, so every subclass sees the same names.
        /// </summary>
        protected static string Key_MarkerIcon => "rm2_marker_Icon";
        protected static string Key_MarkerScale => "rm2_marker_Scale";
        protected static string Key_MarkerAnchor => "rm2_marker_Anchor";
        protected static string Key_MarkerOpacity => "rm2_marker_Opacity";

        protected static string Key_LineColor => "rm2_line_Color";
        protected static string Key_LineOpacity => "rm2_line_Opacity";
        protected static string Key_LineWidth => "rm2_line_Width";

        protected static string Key_CircleFillColor => "rm2_circle_FillColor";
        protected static string Key_CircleStrokeColor => "rm2_circle_StrokeColor";
        protected static string Key_CircleOpacity => "rm2_circle_Opacity";
        protected static string Key_CircleRadius => "rm2_circle_Radius";
        

        protected HighlightService(ICameraService cameraService)
        {
            _cameraService = cameraService;
        }


        /// <summary>
        /// A new highlight replaces only the previous one of its own kind; the other kinds stay on
        /// the map, so a circle and a marker can show at the same time.
        /// </summary>
        public void Highlight(IGeometry highlight, RMapHighlightOptions opts)
        {
            try
            {
                if (highlight != null)
                {
                    switch (highlight)
                    {
                        case Point point:
                            {
                                point = TransformPointGeometry(point, opts.Projection);
                                // Circle options choose a circle. Any other options type draws a
                                // marker, using default marker options when opts are not marker
                                // options.
                                if (opts is RMapCircleHighlightOptions circleHighlightOptions)
                                {
                                    ClearCircles();
                                    DrawCircle(point, circleHighlightOptions);
                                }
                                else
                                {
                                    ClearMarkers();
                                    DrawMarker(point, opts as RMapMarkerHighlightOptions ?? new RMapMarkerHighlightOptions());
                                }
                                break;
                            }
                        // Lines require line options; a line string passed with other options
                        // matches no case, so nothing is cleared or drawn.
                        case LineString lineString when opts is RMapLineHighlightOptions lineHighLightOptions:
                            {
                                var line = TransformLineStringGeometry(lineString, lineHighLightOptions.Projection);
                                ClearLines();
                                DrawLine(line, lineHighLightOptions);
                                break;
                            }
                        case MultiLineString multiLineString when opts is RMapLineHighlightOptions multiLineHighLightOptions:
                            {
                                var line = TransformLineStringGeometry(multiLineString, multiLineHighLightOptions.Projection);
                                ClearLines();
                                DrawLine(line, multiLineHighLightOptions);
                                break;
                            }
                    }
               }
               else
                {
                    // Circles are not cleared on this path; only ClearCircles removes them.
                    ClearAll();
                }
            }
            catch (Exception e)
            {
                // Failures in conversion or drawing are logged and not rethrown, so they never
                // reach the caller.
                logger.Error(e);
            }
        }

        /// <summary>
        /// Leaves any circle highlight on the map.
        /// </summary>
        public void ClearAll()
        {
            ClearMarkers();
            ClearLines();
        }
        

        /// <summary>
        /// Pans only when opts.Pan is set. The point's first coordinate is sent as X and its last
        /// as Y, and the Animate flag is passed through.
        /// </summary>
        protected void Pan(Point point, RMapMarkerHighlightOptions opts)
        {
            if (opts.Pan)
            {
                _cameraService.Pan(new RMapPanPosition
                {
                    X = point.coordinates.First(),
                    Y = point.coordinates.Last(),
                }, new RMapPanPositionOptions
                {
                    Animate = opts.Animate
                });
            }
        }
        
        
        private Point TransformPointGeometry(Point point, string fromProjection)
        {
            var lon = point.coordinates.First();
            var lat = point.coordinates.Last();
            // An empty name or EPSG:4326 keeps the point as it is. Every other name goes through
            // the same Convert2Epsg4326 call, because the name itself is not passed on.
            if (!string.IsNullOrEmpty(fromProjection) && !fromProjection.Equals("EPSG:4326"))
            {
                var (lon2, lat2) = GisHelper.Convert2Epsg4326((lon, lat));
                return Point.CreateFromLonLat(lon2, lat2);
            }

            return point;
        }

        /// <summary>
        /// Builds a new LineString when conversion applies; otherwise the input instance is
        /// returned.
        /// </summary>
        private LineString TransformLineStringGeometry(LineString lineString, string fromProjection)
        {
            if (!string.IsNullOrEmpty(fromProjection) && !fromProjection.Equals("EPSG:4326"))
            {
                var coordinates = new List<List<double>>();
                foreach (var coordinate in lineString.coordinates)
                {
                    // Only the first two values of each coordinate are used, so a third value such
                    // as altitude is dropped.
                    var (lon, lat) = GisHelper.Convert2Epsg4326((coordinate.First(), coordinate.ElementAt(1)));
                    coordinates.Add(new List<double> { lon, lat });
                }
                return new LineString
                {
                    coordinates = coordinates
                };
            }
            return lineString;
        }

        /// <summary>
        /// Converts each part as its own LineString through the overload above, then reassembles
        /// the parts in their original order with FromLineStrings.
        /// </summary>
        private MultiLineString TransformLineStringGeometry(MultiLineString multiLineString, string fromProjection)
        {
            if (!string.IsNullOrEmpty(fromProjection) && !fromProjection.Equals("EPSG:4326"))
            {
                var lineStrings = new List<LineString>();
                foreach (var coordinates in multiLineString.coordinates)
                {
                    lineStrings.Add(TransformLineStringGeometry(new LineString
                    {
                        coordinates = coordinates
                    }, fromProjection));
                }
                return MultiLineString.FromLineStrings(lineStrings);
            }
            return multiLineString;
        }
    }
}
