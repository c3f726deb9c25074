/*
 * Keeps the map camera following the user's location and tracks whether the location marker is
 * shown. Fixes arrive through UserLocationService events: real fixes go to the abstract
 * UpdateUserLocation, and debug fixes are drawn as a highlight circle. SetUserTrackingMode stores
 * the mode and its options, listens to view user actions so that a gesture can break tracking, and
 * pans the camera through ICameraService on the UI thread. In follow modes with no fixed zoom, the
 * zoom is picked from speed using two break tables with hysteresis, and the current section is
 * kept in _zoom between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Caliburn.Micro;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.Interfaces;
using Lanvatec.Owin.Common.GeoJSON.Geometry;

namespace Lanvatec.AppXam.Map.Services
{
    public abstract class UserLocationTrackingService : MapboxService
    {
        protected readonly MapService _mapService;
        protected readonly ICameraService _cameraService;
        protected readonly UserLocationService _locationService;
        protected readonly IHighlightService _highlightService;

        /// <summary>
        /// Derived classes draw the marker here; it is called from the UserLocationChange handler
        /// with each new fix.
        /// </summary>
        protected abstract void UpdateUserLocation(RMapUserLocation location = null);
        /// <summary>
        /// Called after userLocationVisible has been updated, so derived classes read the new
        /// value.
        /// </summary>
        protected abstract void RefreshVisibility();

        /// <summary>
        /// Plain delegate properties, null-checked when raised. TrackingModeChange fires on any
        /// mode change; TrackingModeBreak fires only when a user action ends tracking, after the
        /// change to None.
        /// </summary>
        public EventHandler<RMapUserTrackingMode> TrackingModeChange { get; set; }
        public EventHandler<RMapUserTrackingMode> TrackingModeBreak { get; set; }


        protected RMapUserLocation _lastPos;

        /// <summary>
        /// Gates every tracking change in SetUserTrackingMode.
        /// </summary>
        private bool userLocationVisible = false;

        protected RMapUserLocationOptions userLocationOptions;


        private RMapUserTrackingMode userTrackingMode = RMapUserTrackingMode.None;
        private RMapUserTrackingModeOptions trackingOptions;


        /// <summary>
        /// Acceleration breaks, rising by X in km/h. While a break is the section's Upper, its Y1
        /// is the zoom; passing its X moves up to the next break. Where a Y1 equals a deceleration
        /// Y2, that match is how the other side of the section is found.
        /// </summary>
        private readonly IList<ZoomChartBreak> ZoomChartAcceleration = new List<ZoomChartBreak>
        {
            new ZoomChartBreak(40, 16.0, 15.5),
            new ZoomChartBreak(70, 15.5, 14.5),
            new ZoomChartBreak(100, 14.5, 13.5),
            new ZoomChartBreak(120, 13.5, 13)
        };

        /// <summary>
        /// Deceleration breaks, falling by X. A break becomes Lower once speed has passed its X,
        /// and falling below that X moves down to the next, slower break. Its Y2 is the zoom only
        /// when there is no Upper. The X values sit lower than the matching acceleration ones,
        /// which gives hysteresis.
        /// </summary>
        private readonly IList<ZoomChartBreak> ZoomChartDeceleration = new List<ZoomChartBreak>
        {
            new ZoomChartBreak(85, 14.5, 13.0),
            new ZoomChartBreak(55, 15.5, 14.5),
            new ZoomChartBreak(30, 16, 15.5)
        };

        /// <summary>
        /// The current section. It is null until the first zoom lookup in a follow mode and is
        /// reset to null when tracking ends, so the next lookup starts again from speed alone.
        /// </summary>
        private ZoomChartSection _zoom;


        protected string LocationOuterCircleLayerId => "rm2-geolocation-location-outer_circle";
        protected string LocationInnerCircleLayerId => "rm2-geolocation-location-inner_circle";
        protected string AccuracyLayerId => "rm2-geolocation-accuracy";
        protected string HeadingLayerId => "rm2-geolocation-heading";

        protected string GeolocatorSourceId => "rm2-geolocation-source";

        protected static string Key_PrimaryColor => "rm2_geolocation_PrimaryColor";
        protected static string Key_SecondaryColor => "rm2_geolocation_SecondaryColor";

        protected static string Key_LocationMarkerScale => "rm2_geolocation_LocationMarkerScale";
        protected static string Key_LocationMarkerOutlineWidth => "rm2_geolocation_LocationMarkerOutlineWidth";
        protected static string Key_Label => "rm2_geolocation_Label";
        protected static string Key_HeadingIconImage => "rm2_geolocation_HeadingIconImage";
        protected static string Key_HeadingIconScale => "rm2_geolocation_HeadingIconScale";
        protected static string Key_HeadingIconAnchor => "rm2_geolocation_HeadingIconAnchor";
        protected static string Key_HeadingIconRotate => "rm2_geolocation_HeadingIconRotate";
        protected static string Key_AccuracyOutlineWidth => "rm2_geolocation_AccuracyOutlineWidth";
        protected static string Key_AccuracyOutlineColor => "rm2_geolocation_AccuracyOutlineColor";
        protected static string Key_AccuracyOpacity => "rm2_geolocation_AccuracyOpacity";

        protected RMapUserLocationOptions Options => userLocationOptions;


        /// <summary>
        /// Real fixes go straight to UpdateUserLocation. Debug fixes become a circle highlight that
        /// replaces any earlier circle, and clearing the debug location removes circles.
        /// </summary>
        protected UserLocationTrackingService(MapService mapService, ICameraService cameraService, UserLocationService userLocationService , IHighlightService highlightService)
        {
            _mapService = mapService;
            _cameraService = cameraService;
            _locationService = userLocationService;
            _highlightService = highlightService;
            _locationService.UserLocationChange += (s, e) => UpdateUserLocation(e);
            _locationService.UserDebugLocationChange += (s, e) =>
            {
                // Debug fixes must carry both longitude and latitude, since Value is read without
                // a check.
                var point = Point.CreateFromLonLat(e.Coordinates.Longitude.Value, e.Coordinates.Latitude.Value);
                _highlightService.Highlight(point, new RMapCircleHighlightOptions());
            };
            _locationService.UserDebugLocationClear += (s, e) =>
            {
                _highlightService.ClearCircles();
            };
        }


        public void SetUserLocationVisibility(bool visible, RMapUserLocationOptions options = null)
        {
            // Falls back to the stored options and then to defaults, so a call without options
            // keeps the earlier settings.
            options = options ?? userLocationOptions ?? new RMapUserLocationOptions();
            userLocationOptions = options;
            // Tracking is switched off while userLocationVisible is still true, because
            // SetUserTrackingMode does nothing once the location is hidden.
            if (!visible)
            {
                SetUserTrackingMode(RMapUserTrackingMode.None);
            }

            userLocationVisible = visible;
            RefreshVisibility();
        }

        public bool GetUserLocationVisibility()
        {
            return userLocationVisible;
        }


        public void SetUserTrackingMode(RMapUserTrackingMode mode, bool animate = true, RMapUserTrackingModeOptions options = null)
        {
            // When the location is hidden, the call is ignored: mode, options and camera all stay
            // unchanged.
            if (GetUserLocationVisibility())
            {
                if (options == null)
                {
                    options = new RMapUserTrackingModeOptions();
                }

                // Removing first keeps at most one subscription however often the mode is set; it
                // is added back for any mode other than None.
                _mapService.View.UserAction -= OnUserAction;
                if (mode != RMapUserTrackingMode.None)
                {
                    _mapService.View.UserAction += OnUserAction;
                }
                else
                {
                    _zoom = null;
                }

                var previousTrackingMode = userTrackingMode;
                // Options are replaced on every call, so options from an earlier call never carry
                // over.
                trackingOptions = options;
                userTrackingMode = mode;


                if (previousTrackingMode != mode)
                {
                    TrackingModeChange?.Invoke(this, mode);
                }

                // Runs after the new mode is stored. The camera then pans even when the mode did
                // not change.
                UpdateGestureThresholds();

                PanToCurrentTrackingMode(animate);
            }
        }

        public RMapUserTrackingMode GetUserTrackingMode()
        {
            return userTrackingMode;
        }

        public void ApplyOptions(RMapUserLocationOptions options)
        {
            userLocationOptions = options;
        }


        protected abstract void UpdateGestureThresholds();

        /// <summary>
        /// Does nothing until a real location has arrived. The mode is read now, but
        /// trackingOptions are read inside the UI-thread action, when it runs.
        /// </summary>
        public void PanToCurrentTrackingMode(bool animate = true)
        {
            var mode = GetUserTrackingMode();
            var location = _locationService.GetLastUserLocation();

            if (location != null)
            {
                Execute.OnUIThread(() =>
                {
                    // A bearing fixed in the tracking options takes precedence over the heading of
                    // the fix.
                    var bearing = trackingOptions?.Bearing ?? location.Coordinates.Heading;
                    var zoom = trackingOptions?.Zoom;
                    var animateDuration = GetAnimationDuration(location);


                    double lon = location.Coordinates.Longitude.Value, lat = location.Coordinates.Latitude.Value;
                    RMapPanPosition position = null;
                    RMapPanPositionOptions panOpts = null;

                    // Only follow modes without a fixed zoom use the speed chart, and Speed must
                    // be set in that case.
                    if (!zoom.HasValue && (mode == RMapUserTrackingMode.Follow2D || mode == RMapUserTrackingMode.Follow3D))
                    {
                        zoom = GetZoom(location.Coordinates.Speed.Value);
                    }
                        
                    // Any other mode, including None, leaves position null, so no pan happens.
                    RMapCameraRelativeCenter relativeCenter = null;
                    if (mode == RMapUserTrackingMode.Follow2D)
                    {
                        position = new RMapPanPosition
                        {
                            X = lon,
                            Y = lat
                        };

                        // 2D follow: the camera is flat (Tilt 0), centred on the user, and moves
                        // linearly over the computed duration.
                        panOpts = new RMapPanPositionOptions
                        {
                            Animate = animate,
                            AnimateDuration = animateDuration,
                            Interpolator = RMapCameraInterpolator.Linear,
                            Heading = bearing,
                            Tilt = 0,
                            Zoom = zoom,
                            Center = RMapCameraRelativeCenter.Center
                        };
                        relativeCenter = RMapCameraRelativeCenter.Center;
                    }
                    else if (mode == RMapUserTrackingMode.Follow3D)
                    {
                        position = new RMapPanPosition
                        {
                            X = lon,
                            Y = lat
                        };

                        // 3D follow: the camera uses Tilt 50, and its centre is filled in below.
                        panOpts = new RMapPanPositionOptions
                        {
                            Animate = animate,
                            AnimateDuration = animateDuration,
                            Interpolator = RMapCameraInterpolator.Linear,
                            Heading = bearing,
                            Tilt = 50,
                            Zoom = zoom
                        };
                        relativeCenter = RMapCameraRelativeCenter.NavigationDefault;
                    }

                    // A camera relative centre that differs from Center is kept, so an offset set
                    // on the camera service survives tracking updates. Otherwise the mode's centre
                    // is used: Center for 2D and NavigationDefault for 3D. This overwrites the
                    // Center set in the 2D options.
                    if (relativeCenter != null)
                    {
                        var relCenter = RMapCameraRelativeCenter.Center;
                        if(_cameraService.RelativeCenter != null)
                        {
                            if (_cameraService.RelativeCenter.X != relCenter.X || _cameraService.RelativeCenter.Y != relCenter.Y)
                            {
                                panOpts.Center = _cameraService.RelativeCenter;
                            }
                            else
                                panOpts.Center = relativeCenter;
                        }
                        else
                            panOpts.Center = relativeCenter;
                    }

                    if (position != null && panOpts != null)
                    {
                        _cameraService.Pan(position, panOpts);
                    }
                });
            }
        }

        /// <summary>
        /// With the user in view, a fix stamped in the future is reached exactly at its time: a fix
        /// 800 ms ahead of UtcNow animates for 800 ms. A fix at or before now takes 1000 ms, and a
        /// user out of view is reached in 500 ms.
        /// </summary>
        protected uint GetAnimationDuration(RMapUserLocation location)
        {
            if (_mapService.View.IsUserLocationInView())
            {
                var utc = DateTime.UtcNow;
                if (location.Time > utc)
                {
                    return (uint)(location.Time - utc).TotalMilliseconds;
                }

                return 1000;
            }

            return 500;
        }

        /// <summary>
        /// Only actions flagged BreaksFixedCamera end tracking. SetUserTrackingMode raises
        /// TrackingModeChange with None first, then TrackingModeBreak reports the mode that was
        /// lost.
        /// </summary>
        void OnUserAction(object sender, RMapUserAction action)
        {
            if (action != null && action.BreaksFixedCamera && userTrackingMode != RMapUserTrackingMode.None)
            {
                var prevMode = userTrackingMode;
                _mapService.View.UserAction -= OnUserAction;
                SetUserTrackingMode(RMapUserTrackingMode.None);
                TrackingModeBreak?.Invoke(this, prevMode);
            }
        }

        /// <summary>
        /// Treats two zoom levels as equal when they are within 0.1 of each other.
        /// </summary>
        private bool CompareZoomLevels(double z1, double z2)
        {
            return Math.Abs(z1 - z2) < 0.1;
        }

        /// <summary>
        /// Keeps the current section until speed leaves it: below Lower.X it steps down one
        /// section, above Upper.X it steps up one, and otherwise _zoom is returned unchanged. For
        /// example, a standstill on the first lookup gives Upper (40, 16, 15.5) and no Lower, so
        /// the zoom is 16.
        /// </summary>
        private double GetZoom(double speed)
        {
            speed = Math.Max(0, speed);
            // 3.6 converts metres per second to kilometres per hour, the unit of the break X
            // values.
            speed = speed * 3.6;


            if (_zoom != null)
            {
                // Slowing past Lower: the next deceleration break becomes Lower, and the
                // acceleration break whose Y1 matches its Y2 becomes Upper. For example, from
                // Lower (55, 15.5, 14.5) and Upper (100, 14.5, 13.5), falling to 50 gives Lower
                // (30, 16, 15.5) and Upper (70, 15.5, 14.5), so the zoom is 15.5.
                if (_zoom.Lower != null && speed < _zoom.Lower.X)
                {
                    var zoomLowerBreakIndex = ZoomChartDeceleration.IndexOf(_zoom.Lower);

                    var lower = zoomLowerBreakIndex < ZoomChartDeceleration.Count - 1 ? ZoomChartDeceleration[zoomLowerBreakIndex + 1] : null;
                    ZoomChartBreak upper = null;
                    if (lower != null)
                    {
                        upper = ZoomChartAcceleration.FirstOrDefault(x => x.X > speed && CompareZoomLevels(lower.Y2, x.Y1));
                        // If no acceleration break matches, the Y1 values of deceleration breaks
                        // are tried, stepping back toward the start of the table; the old Upper is
                        // the last fallback.
                        while (zoomLowerBreakIndex >= 0 && upper == null)
                        {
                            upper = ZoomChartAcceleration.FirstOrDefault(x => x.X > speed && CompareZoomLevels(ZoomChartDeceleration[zoomLowerBreakIndex].Y1, x.Y1));
                            zoomLowerBreakIndex--;
                        }

                        if (upper == null)
                        {
                            upper = _zoom.Upper;
                        }
                    }
                    else
                    {
                        // Below the slowest deceleration break there is no Lower, so the first
                        // acceleration break caps the section and the zoom is 16.
                        upper = ZoomChartAcceleration[0];
                    }

                    _zoom = new ZoomChartSection(lower, upper);
                }
                else if (_zoom.Upper != null && speed > _zoom.Upper.X)
                {
                    var zoomUpperBreakIndex = ZoomChartAcceleration.IndexOf(_zoom.Upper);
                    var upper = zoomUpperBreakIndex < ZoomChartAcceleration.Count - 1 ? ZoomChartAcceleration[zoomUpperBreakIndex + 1] : null;
                    ZoomChartBreak lower = null;
                    if (upper != null)
                    {
                        lower = ZoomChartDeceleration.FirstOrDefault(x => speed > x.X && CompareZoomLevels(upper.Y1, x.Y2));
                        while (zoomUpperBreakIndex >= 0 && lower == null)
                        {
                            lower = ZoomChartDeceleration.FirstOrDefault(x => speed > x.X && CompareZoomLevels(ZoomChartAcceleration[zoomUpperBreakIndex].Y1, x.Y1));
                            zoomUpperBreakIndex--;
                        }

                        if (lower == null)
                        {
                            lower = _zoom.Lower;
                        }
                    }
                    else
                    {
                        // Past the last acceleration break there is no Upper, so Lower (85, 14.5,
                        // 13.0) supplies a zoom of 13.0.
                        lower = ZoomChartDeceleration[0];
                    }

                    _zoom = new ZoomChartSection(lower, upper);
                }
            }
            else
            {
                // First lookup: Upper is the first acceleration break above the speed, and Lower
                // is the first deceleration break below it whose Y1 differs from Upper's. For
                // example, 50 km/h gives Upper (70, 15.5, 14.5) and Lower (30, 16, 15.5), so the
                // zoom is 15.5.
                var upper = ZoomChartAcceleration.FirstOrDefault(x => speed < x.X);

                var lower = ZoomChartDeceleration.FirstOrDefault(x => speed > x.X && !(upper != null && upper.Y1 == x.Y1));

                _zoom = new ZoomChartSection(lower, upper);
            }
            return _zoom.Zoom;
        }


        /// <summary>
        /// One chart point: X is a speed in km/h, and Y1 and Y2 are zoom levels. Equality is by
        /// value, so IndexOf finds breaks by their numbers.
        /// </summary>
        private class ZoomChartBreak
        {
            public double X { get; set; }
            public double Y1 { get; set; }
            public double Y2 { get; set; }

            public ZoomChartBreak(double z, double y1, double y2)
            {
                X = z;
                Y1 = y1;
                Y2 = y2;
            }

            public override int GetHashCode()
            {
                return X.GetHashCode() ^ Y1.GetHashCode() ^ Y2.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return obj is ZoomChartBreak chartBreak && chartBreak.X == X && chartBreak.Y1 == Y1 && chartBreak.Y2 == Y2;
            }
        }

        /// <summary>
        /// A speed section between a Lower deceleration break and an Upper acceleration break. Zoom
        /// is Upper's Y1, or Lower's Y2 when there is no Upper.
        /// </summary>
        private class ZoomChartSection
        {
            public ZoomChartBreak Lower { get; set; }
            public ZoomChartBreak Upper { get; set; }

            public double Zoom => Upper?.Y1 ?? Lower.Y2;

            public ZoomChartSection(ZoomChartBreak lower, ZoomChartBreak upper)
            {
                Lower = lower;
                Upper = upper;
            }

            public override int GetHashCode()
            {
                return Lower.GetHashCode() ^ Upper.GetHashCode() ^ Zoom.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                return obj is ZoomChartSection chartBreak && chartBreak.Lower == Lower && chartBreak.Upper == Upper && chartBreak.Zoom == Zoom;
            }
        }
    }
}
