/*
 * Drives the camera of the Mapbox map held by the map service: panning, rotating, fitting to a
 * geometry, restoring view data and reading visible bounds. Pan, RotateTo and FitTo first set map
 * padding through SetMapRelativeCenter to move the target off centre. They then build a
 * CameraPosition and ease or move to it on the UI thread. A relative centre stored with
 * SetRelativeCenter is reused by later pans that pass none. Completion is reported through
 * MapboxCancellableCallback.
 */
using Android.Content;
using Caliburn.Micro;
using Com.Mapbox.Mapboxsdk.Maps;
using Com.Mapbox.Mapboxsdk.Camera;
using Com.Mapbox.Mapboxsdk.Geometry;
using Java.Util;
using Java.Lang;
using Com.Mapbox.Geojson;
using Newtonsoft.Json;
using System.Linq;
using Lanvatec.AppXam.Map.Android.Extensions;
namespace Lanvatec.AppXam.Map.Android.Services
{
    public class CameraService : Lanvatec.AppXam.Map.Services.MapboxService, Lanvatec.AppXam.Map.Interfaces.ICameraService
    {
        private readonly Lanvatec.AppXam.Map.Services.MapService<MapboxMap> _mapService;
        private readonly Context _context;
        public bool TiltEnabled
        {
            // Reads and writes the live map's tilt gesture setting directly, so the map service
            // must already hold a map.
            get { return _mapService.Map.UiSettings.TiltGesturesEnabled; }
            set { _mapService.Map.UiSettings.TiltGesturesEnabled = value; }
        }
        /// <summary>
        /// Pan falls back to this value when its options carry no Center.
        /// </summary>
        public DTO.RMapCameraRelativeCenter RelativeCenter { get; private set; }

        public CameraService(Lanvatec.AppXam.Map.Services.MapService<MapboxMap> mapService, Context context)
        {
            _mapService = mapService;
            _context = context;
        }

        public void Pan(DTO.RMapPanPosition pos, DTO.RMapPanPositionOptions opts)
        {
            var map = _mapService.Map;
            // Duration defaults to 2000 ms; a positive AnimateDuration overrides it, while zero or
            // null keeps the default.
            int duration = 2000;
            if (opts != null && opts.AnimateDuration.GetValueOrDefault() > 0)
            {
                duration = (int)opts.AnimateDuration.Value;
            }
            var camBuilder = new CameraPosition.Builder();
            // Bearing, tilt and zoom are set on the builder only when the options provide them.
            if (opts.Heading.HasValue)
                camBuilder.Bearing(opts.Heading.Value);
            if (opts.Tilt.HasValue)
                camBuilder.Tilt(opts.Tilt.Value);
            if (opts.Zoom.HasValue)
                camBuilder.Zoom(opts.Zoom.Value);
            LatLng latLng = null;
            if (pos.X.HasValue && pos.Y.HasValue)
            {
                // Coordinates in any other projection are converted to EPSG:4326 before the range
                // check, and the options are marked as converted.
                if (opts.Projection != null && opts.Projection != "EPSG:4326")
                {
                    (pos.X, pos.Y) = Core.GisHelper.Convert2Epsg4326(pos.X.Value, pos.Y.Value);
                    opts.Projection = "EPSG:4326";
                }
                // X is longitude and is checked against ±180; out-of-range positions are rejected
                // here and the call returns without moving.
                if (pos.Y < -90 || pos.Y > 90 || 
                    pos.X < -180 || pos.X > 180)
                {
                    logger.Warn("Lat/Lon out of bounds - Y={0} X={1}", pos.Y, pos.X);
                    return;
                }
                // LatLng takes latitude first, so Y comes before X.
                latLng = new LatLng(pos.Y.Value, pos.X.Value);
            }
            else
            {
                // Without both coordinates, the camera keeps its current target and only the other
                // options change.
                latLng = map.CameraPosition.Target;
            }

            // Precedence is the call's Center, then the stored RelativeCenter, then a default
            // RMapCameraRelativeCenter.
            DTO.RMapCameraRelativeCenter relCenter = null;
            if (opts.Center != null)
            {
                relCenter = opts.Center;
            }
            else if (this.RelativeCenter != null)
            {
                relCenter = this.RelativeCenter;
            }
            else
            {
                relCenter = new DTO.RMapCameraRelativeCenter();
            }
            if (relCenter != null)
            {
                // Padding uses the requested tilt, which SetMapRelativeCenter uses to stretch the
                // vertical offset.
                SetMapRelativeCenter(map, relCenter, opts.Tilt);
            }

            camBuilder.Target(latLng);

            var position = camBuilder.Build();
            ICameraUpdate update = CameraUpdateFactory.NewCameraPosition(position);
            // Both branches run on the UI thread; the camera eases only when Animate is true and
            // otherwise jumps.
            if (opts != null && opts.Animate == true)
            {
                Execute.OnUIThread(() =>
                {
                    // The third argument selects Mapbox's easing interpolator when Exponential is
                    // requested, and a linear one otherwise.
                    map.EaseCamera(update, duration, opts != null && opts.Interpolator == DTO.RMapCameraInterpolator.Exponential, new MapboxCancellableCallback(opts.OnFinishCallback));
                });
            }
            else
            {
                Execute.OnUIThread(() =>
                {
                    map.MoveCamera(update, new MapboxCancellableCallback(opts.OnFinishCallback));
                });
            }
        }

        public void StopPan()
        {
            var map = _mapService.Map;
            var cameraPosition = map.CameraPosition;//Cache
            // Moving without animation to the current target, bearing, tilt and zoom leaves the
            // view in place and replaces any camera animation in progress.
            var newPosition = new CameraPosition.Builder()
                                                       .Target(cameraPosition.Target)
                                                       .Bearing(cameraPosition.Bearing)
                                                       .Tilt(cameraPosition.Tilt)
                                                       .Zoom(cameraPosition.Zoom)
                                                       .Build(); // Creates a CameraPosition from the builder
            ICameraUpdate update = CameraUpdateFactory.NewCameraPosition(newPosition);
            map.MoveCamera(update);
        }
        public void RotateTo(double heading, DTO.RMapRotateOptions opts = null)
        {
            var map = _mapService.Map;
            opts = opts ?? new DTO.RMapRotateOptions();

            // Padding is reset to the view centre with no tilt correction, so the screen centre
            // read next is the point the map turns around.
            SetMapRelativeCenter(map, DTO.RMapCameraRelativeCenter.Center, 0);

            var center = new global::Android.Graphics.PointF((float)map.Width / 2f, (float)map.Height / 2f);
            // The geographic point under the screen centre stays as the target, so only the
            // bearing changes.
            var gpoint = map.Projection.FromScreenLocation(center);
            CameraPosition position = new CameraPosition.Builder()
                .Target(gpoint) // Sets the new camera position
                .Bearing(heading)
                .Tilt(map.CameraPosition.Tilt)
                .Zoom(map.CameraPosition.Zoom) // Sets the zoom
                .Build(); // Creates a CameraPosition from the builder
            ICameraUpdate update = CameraUpdateFactory.NewCameraPosition(position);
            int duration = 2000;
            if (opts != null && opts.AnimateDuration.GetValueOrDefault() > 0)
            {
                duration = (int)opts.AnimateDuration.Value;
            }
            if (opts != null && opts.Animate == true)
            {
                Execute.OnUIThread(() =>
                {
                    // Rotation always requests the easing interpolator and has no interpolator
                    // option.
                    map.EaseCamera(update, duration, true, new MapboxCancellableCallback(opts.OnFinishCallback));
                });
            }
            else
            {
                Execute.OnUIThread(() =>
                {
                    map.MoveCamera(update, new MapboxCancellableCallback(opts.OnFinishCallback));
                });
            }
        }
        public void FitTo(DTO.RMapFitToPosition pos, DTO.RMapFitToPositionOptions opts)
        {
            // All of the work runs on the UI thread, and any exception is logged rather than
            // passed to the caller.
            Execute.OnUIThread(() =>
            {
                try
                {
                    var map = _mapService.Map;

                    var geometry = pos.Geometry;
                    if (opts.Projection != null && opts.Projection != "EPSG:4326")
                    {
                        geometry = Core.GisHelper.Convert2Epsg4326(geometry);
                    }

                    SetMapRelativeCenter(map, new DTO.RMapCameraRelativeCenter(), 0);

                    // Padding values are scaled by screen density, and the density is truncated
                    // first: a density of 2.625 becomes 2, so padding 10 becomes 20.
                    var padding = (from x in opts.Padding
                            select x * (int) _context.Resources.DisplayMetrics.Density).ToArray();
                    var gj = Com.Mapbox.Geojson.Gson.GeometryGeoJson.FromJson(JsonConvert.SerializeObject(geometry));
                    // Mapbox computes a camera that fits the geometry inside the padding, using
                    // the given heading and tilt or, when they are absent, the current ones.
                    ICameraUpdate update = CameraUpdateFactory.NewCameraPosition(map.GetCameraForGeometry(gj, padding, opts.Heading ?? map.CameraPosition.Bearing, opts.Tilt ?? map.CameraPosition.Tilt));
                    if (opts.Animate == true)
                    {
                        // Unlike Pan, this has no default duration, so AnimateDuration must have a
                        // value when animating.
                        map.EaseCamera(update, (int) opts.AnimateDuration.Value, opts.Interpolator == DTO.RMapCameraInterpolator.Exponential, new MapboxCancellableCallback(opts.OnFinishCallback));
                    }
                    else
                    {
                        map.MoveCamera(update, new MapboxCancellableCallback(opts.OnFinishCallback));
                    }
                }
                catch (System.Exception e)
                {
                    logger.Error(e);
                }
            });
        }
        public void SetViewData(DTO.RMapViewData data)
        {
            var map = _mapService.Map;
            // Center is read as [longitude, latitude], the layout that ToRMapViewData produces.
            var position = new CameraPosition.Builder()
                            .Target(new LatLng(data.Center.ElementAt(1), data.Center.ElementAt(0)))
                            .Bearing(data.Heading)
                            .Tilt(data.Tilt)
                            .Zoom(data.Zoom)
                            .Build();
            var cam = CameraUpdateFactory.NewCameraPosition(position);
            Execute.OnUIThread(() =>
            {
                map.MoveCamera(cam);
            });
        }

        public bool IsLocationInView(Lanvatec.Owin.Common.GeoJSON.Geometry.Point point)
        {
            // The point's coordinates are [longitude, latitude], and the test uses the bounding
            // box of the visible region.
            return _mapService.Map.Projection.GetVisibleRegion(true).LatLngBounds
                .Contains(new LatLng(point.coordinates[1], point.coordinates[0]));
        }

        public void SetRelativeCenter(DTO.RMapCameraRelativeCenter center)
        {
            this.RelativeCenter = center;
        }

        public DTO.RMapLngLatBounds GetCurrentViewBounds()
        {
            var map = _mapService.Map;
            // Returns the visible region's bounding box as its south-west and north-east corners.
            return map.Projection.GetVisibleRegion(true).LatLngBounds.ToRMapLngLatBounds();
        }

        /// <summary>
        /// Turns a relative centre into map padding on one side per axis, which moves the camera
        /// target off centre toward that side. With X=0.5, Y=0.75, tilt 30 and a map 1000 px high,
        /// nLeft is 0, so there is no horizontal padding. nTop is 0.25 × 1.5 = 0.375, so top
        /// padding is 375 and bottom padding is 0.
        /// </summary>
        private void SetMapRelativeCenter(MapboxMap map, DTO.RMapCameraRelativeCenter relCenter, double? tilt = 0)
        {
            if (map != null)
            {
                Execute.OnUIThread(() =>
                {
                    var nLeft = relCenter.X - 0.5;
                    // A larger tilt stretches the vertical offset; at tilt 60 the offset is
                    // doubled.
                    var nTop = (relCenter.Y - 0.5) * (1 + ((tilt ?? 0)/ 60));
                    var left = nLeft > 0 ? nLeft * map.Width : 0;
                    var top = nTop > 0 ? nTop * map.Height : 0;
                    var right = nLeft < 0 ? -nLeft * map.Width : 0;
                    var bottom = nTop < 0 ? -nTop * map.Height : 0;
                    map.SetPadding((int)left, (int)top, (int)right, (int)bottom);
                });
            }
        }

        /// <summary>
        /// Adapts a completion action to Mapbox's camera callback, reporting Cancelled or Finished;
        /// with a null action, both calls do nothing.
        /// </summary>
        public class MapboxCancellableCallback : Java.Lang.Object, MapboxMap.ICancelableCallback
        {
            private readonly System.Action<DTO.RMapCameraChangeFinishCallbackData> _callback;
            public MapboxCancellableCallback(System.Action<DTO.RMapCameraChangeFinishCallbackData> callback)
            {
                _callback = callback;
            }
            public void OnCancel()
            {
                _callback?.Invoke(new DTO.RMapCameraChangeFinishCallbackData(DTO.RMapCameraChangeFinishType.Cancelled));
            }

            public void OnFinish()
            {
                _callback?.Invoke(new DTO.RMapCameraChangeFinishCallbackData(DTO.RMapCameraChangeFinishType.Finished));
            }
        }
    }
}
