/*
 * Draws and moves the user's location marker on an Android Mapbox map. Initialize adds one GeoJSON
 * source and four layers, an accuracy circle, outer and inner marker circles and a heading icon,
 * and each layer reads its styling from properties stored on the source's single feature.
 * UpdateUserLocation builds that feature from the newest location and options. It either swaps it
 * straight into the source or animates from the previous position with a ValueAnimator, whose
 * evaluator interpolates each frame and whose update listener writes the result back to the
 * source. Initialize has to run first, because the source and layer fields stay null until then.
 */
using System;
using System.Linq;
using Android.Runtime;
using Com.Mapbox.Geojson;
using Com.Mapbox.Mapboxsdk.Geometry;
using Com.Mapbox.Mapboxsdk.Maps;
using Com.Mapbox.Mapboxsdk.Style.Expressions;
using Com.Mapbox.Mapboxsdk.Style.Layers;
using Com.Mapbox.Mapboxsdk.Style.Sources;
using System.Collections.Generic;
using Java.Lang;
using Lanvatec.AppXam.Map.DTO;
using Android.Animation;
using Lanvatec.AppXam.Map.Services;
using Caliburn.Micro;
using Android.Views.Animations;
using Lanvatec.AppXam.Map.Interfaces;

namespace Lanvatec.AppXam.Map.Android.Services
{
    public class UserLocationTrackingService : Lanvatec.AppXam.Map.Services.UserLocationTrackingService, Lanvatec.AppXam.Map.Interfaces.IUserLocationTrackingService
	{
        /// <summary>
        /// Typed map service whose Map gives access to the style, zoom range, width and gesture
        /// manager.
        /// </summary>
        protected Lanvatec.AppXam.Map.Services.MapService<MapboxMap> _mapService;


        /// <summary>
        /// One source feeds all four layers; every move replaces its whole GeoJSON with a single
        /// point feature.
        /// </summary>
        private GeoJsonSource geolocationSource;

        private CircleLayer accuracyLayer;

        // symbols

        private CircleLayer locationOuterCircleLayer;

        private CircleLayer locationInnerCircleLayer;

        private SymbolLayer headingLayer;

        /// <summary>
        /// Move-gesture threshold per tracking mode as a fraction of map width, e.g. Follow on a
        /// 1080-pixel-wide map gives 0.1 × 1080 = 108 pixels.
        /// </summary>
        private IDictionary<RMapUserTrackingMode, float> _gestureThresholds =
            new Dictionary<RMapUserTrackingMode, float>()
            {
                { RMapUserTrackingMode.Off, 0.05f },
                { RMapUserTrackingMode.Follow, 0.1f },
                { RMapUserTrackingMode.FollowWithHeading, 0.1f }
            };
        /// <summary>
        /// Start value for the next animation; AnimateGeolocation overwrites it on each call.
        /// </summary>
        private AnimatedGeolocation currAnimatedGeolocation;

	    /// <summary>
	    /// Kept between updates so a running animation can be cancelled and the next one can start
	    /// from its current value.
	    /// </summary>
	    private ValueAnimator animator;




        public UserLocationTrackingService(MapService<MapboxMap> mapService, ICameraService cameraService, UserLocationService locationService, IHighlightService highlightService) : base(mapService, cameraService, locationService, highlightService)
        {
            _mapService = mapService as MapService<MapboxMap>;
        }


        #region IUserLocationTrackingService

        /// <summary>
        /// Needs map.Style to be loaded. Layer styling comes from Expression.Get lookups, so values
        /// written onto the feature by CreateGeolocationFeature drive colours, sizes and rotation
        /// without touching the layers again.
        /// </summary>
        public void Initialize()
        {
            var map = _mapService.Map;

            // get user location visibility
            var visible = GetUserLocationVisibility() ? "visible" : "none";

            // initialize geolocation source
            geolocationSource = new GeoJsonSource(GeolocatorSourceId);
            map.Style.AddSource(geolocationSource);

            // add accuracy layer (which shows the estimated location accuracy)
            accuracyLayer = new CircleLayer(AccuracyLayerId, GeolocatorSourceId);

            // No circle radius is set here; UpdateAccuracyLayerRadius supplies a zoom-dependent
            // radius on each location update.
            accuracyLayer.SetProperties(
                PropertyFactory.Visibility(visible),
                PropertyFactory.CirclePitchAlignment("map"),
                PropertyFactory.CirclePitchScale("map"),
                PropertyFactory.CircleColor(Expression.Get(Key_PrimaryColor)),
                PropertyFactory.CircleStrokeWidth(Expression.Get(Key_AccuracyOutlineWidth)),
                PropertyFactory.CircleStrokeColor(Expression.Get(Key_AccuracyOutlineColor)),
                PropertyFactory.CircleOpacity(Expression.Get(Key_AccuracyOpacity))
            );

            // add outer circle layer (which forms the outer circle)
            locationOuterCircleLayer = new CircleLayer(LocationOuterCircleLayerId, GeolocatorSourceId);

            // Radius is marker scale × 12, so with the scale of 1.0 set on the feature the outer
            // circle is 12 pixels and the inner one 8, leaving a 4-pixel ring in the secondary
            // colour.
            locationOuterCircleLayer.SetProperties(
                PropertyFactory.Visibility(visible),
                PropertyFactory.CirclePitchAlignment("map"),
                PropertyFactory.CirclePitchScale("map"),
                PropertyFactory.CircleColor(Expression.Get(Key_SecondaryColor)),
                PropertyFactory.CircleStrokeColor(Expression.Get(Key_PrimaryColor)),
                PropertyFactory.CircleRadius(Expression.Product(Expression.Get(Key_LocationMarkerScale), Expression.Literal(12))),
                PropertyFactory.CircleStrokeWidth(Expression.Get(Key_LocationMarkerOutlineWidth))
            );

            // add inner circle layer (which forms the inner circle)
            locationInnerCircleLayer = new CircleLayer(LocationInnerCircleLayerId, GeolocatorSourceId);

            locationInnerCircleLayer.SetProperties(
                PropertyFactory.Visibility(visible),
                PropertyFactory.CirclePitchAlignment("map"),
                PropertyFactory.CirclePitchScale("map"),
                PropertyFactory.CircleColor(Expression.Get(Key_PrimaryColor)),
                PropertyFactory.CircleRadius(Expression.Product(Expression.Get(Key_LocationMarkerScale), Expression.Literal(8)))
            );

            // add heading layer (which forms the heading icon)
            headingLayer = new SymbolLayer(HeadingLayerId, GeolocatorSourceId);

            // Overlap is allowed so label collision can't hide the icon; size is 0.6 × the
            // feature's icon scale.
            headingLayer.SetProperties(
                PropertyFactory.Visibility(visible),
                PropertyFactory.IconAllowOverlap(new Java.Lang.Boolean(true)),
                PropertyFactory.IconPitchAlignment("map"),
                PropertyFactory.SymbolPlacement("point"),
                PropertyFactory.IconRotationAlignment("map"),
                PropertyFactory.IconImage(Expression.Get(Key_HeadingIconImage)),
                PropertyFactory.IconSize(Expression.Product(Expression.Get(Key_HeadingIconScale), Expression.Literal(0.6))),
                PropertyFactory.IconAnchor(Expression.Get(Key_HeadingIconAnchor)),
                PropertyFactory.IconRotate(Expression.Get(Key_HeadingIconRotate))
            );

            // When a route-labels layer name is set, the marker goes beneath it so those labels
            // stay readable; otherwise the layers go on top of the style.
            var layer = RMapView.RouteLabelsLayer;

            if (string.IsNullOrWhiteSpace(layer))
            {
                map.Style.AddLayer(accuracyLayer);
                map.Style.AddLayer(locationOuterCircleLayer);
                map.Style.AddLayer(locationInnerCircleLayer);
                map.Style.AddLayer(headingLayer);
            }
            else
            {
                // Each AddLayerBelow inserts right under the label layer, above the layer added
                // before it, so the stacking matches the other branch: accuracy lowest, heading
                // highest.
                map.Style.AddLayerBelow(accuracyLayer, layer);
                map.Style.AddLayerBelow(locationOuterCircleLayer, layer);
                map.Style.AddLayerBelow(locationInnerCircleLayer, layer);
                map.Style.AddLayerBelow(headingLayer, layer);
            }
        }

        /// <summary>
        /// Returns the ids of the two marker circles and the heading icon; the accuracy layer is
        /// not in the list.
        /// </summary>
        public IList<string> GetLayerIds()
        {
            var ids = new List<string>();

            ids.Add(locationOuterCircleLayer.Id);
            ids.Add(locationInnerCircleLayer.Id);
            ids.Add(headingLayer.Id);

            return ids;
        }

		#endregion


		#region UserLocationTrackingService

		/// <summary>
		/// Runs on the UI thread. A null location falls back to the last known one, and nothing
		/// happens while the marker is hidden or no options are set.
		/// </summary>
		protected override void UpdateUserLocation(RMapUserLocation location = null)
		{
            Execute.OnUIThread(() =>
            {
                if (GetUserLocationVisibility() && userLocationOptions != null)
                {
                    if (location == null) location = _locationService.GetLastUserLocation();

                    if (location == null) return;


                    var lat = (double)location.Coordinates.Latitude;
                    var lng = (double)location.Coordinates.Longitude;
                    var heading = (double)location.Coordinates.Heading;

                    var p = Point.FromLngLat(lng, lat);

                    var f = CreateGeolocationFeature(p, userLocationOptions, heading);

                    // Animation needs a previous position to start from, so the first fix is
                    // placed directly.
                    if (userLocationOptions.Animate && _lastPos != null)
                    {
                        AnimateGeolocation(
                         new AnimatedGeolocation(p, heading, userLocationOptions),
                            GetAnimationDuration(location),
                         geolocationSource);
                    }
                    else
                    {
                        MoveGeolocation(f);
                    }

                    // Stored only after AnimateGeolocation has used the old value as its starting
                    // point.
                    _lastPos = location;

                    UpdateAccuracyLayerRadius(location);

                    // In either following mode the camera is re-panned to the new position.
                    if (GetUserTrackingMode() != RMapUserTrackingMode.Off)
                    {
                        PanToCurrentTrackingMode(true);
                    }

                }
            });
		}

        /// <summary>
        /// Does nothing before Initialize has created the layers. The marker circles follow plain
        /// visibility, while accuracy and heading also need their option flags.
        /// </summary>
        protected override void RefreshVisibility()
        {
			if (accuracyLayer != null && locationOuterCircleLayer != null && locationInnerCircleLayer != null && headingLayer != null)
			{
                var visibility = GetUserLocationVisibility();

				accuracyLayer.SetProperties(
					PropertyFactory.Visibility(visibility && Options.ShowAccuracy ? "visible" : "none")
				);

				locationOuterCircleLayer.SetProperties(
					PropertyFactory.Visibility(visibility ? "visible" : "none")
				);

				locationInnerCircleLayer.SetProperties(
					PropertyFactory.Visibility(visibility ? "visible" : "none")
				);

				headingLayer.SetProperties(
					PropertyFactory.Visibility(visibility && Options.ShowHeading ? "visible" : "none")

				);

			}
		}

        /// <summary>
        /// Looks the mode up in _gestureThresholds and scales by map width; a mode missing from the
        /// dictionary would throw.
        /// </summary>
        protected override void UpdateGestureThresholds()
        {
            var mode = GetUserTrackingMode();

            var threshold = _gestureThresholds[mode] * _mapService.Map.Width;

            _mapService.Map.GesturesManager.MoveGestureDetector.MoveThreshold = threshold;
        }

		/// <summary>
		/// Static so it can be handed to the animation listener as a delegate. The primary colour
		/// gets a "#" prefix and the secondary colour is used as given; both scales are fixed at
		/// 1.0.
		/// </summary>
		private static Feature CreateGeolocationFeature(Point center,
				RMapUserLocationOptions opts, double heading)
		{
			var f = Feature.FromGeometry(center);

			f.AddStringProperty(Key_PrimaryColor, string.Format("#{0}", opts.Color));
			f.AddStringProperty(Key_SecondaryColor, opts.SecondaryColor);

			f.AddNumberProperty(Key_LocationMarkerScale, new Java.Lang.Float(1.0));
			f.AddNumberProperty(Key_LocationMarkerOutlineWidth, new Java.Lang.Float((float)opts.LocationMarkerOutlineWidth));

			f.AddStringProperty(Key_HeadingIconImage, opts.HeadingIconImage);
			f.AddNumberProperty(Key_HeadingIconScale, new Java.Lang.Float(1.0));
			f.AddStringProperty(Key_HeadingIconAnchor, "center");
            f.AddNumberProperty(Key_HeadingIconRotate, new Java.Lang.Float(heading));

			f.AddNumberProperty(Key_AccuracyOutlineWidth, new Java.Lang.Float((float)opts.AccuracyOutlineWidth));
			f.AddStringProperty(Key_AccuracyOutlineColor, opts.SecondaryColor);
			f.AddNumberProperty(Key_AccuracyOpacity, new Java.Lang.Float(opts.AccuracyOpacity));

			return f;
		}

        /// <summary>
        /// Builds one stop per integer zoom from MinZoomLevel to MaxZoomLevel. Metres per pixel is
        /// the equatorial circumference × cos(latitude) / 2^(zoom+8). At latitude 0 and zoom 16
        /// that is about 2.39 m/px, so an accuracy of 20 m gives a radius of about 8.4 pixels.
        /// </summary>
        private void UpdateAccuracyLayerRadius(RMapUserLocation pos)
        {
            var map = _mapService.Map;

			var zoomLevels = new List<double>();

			for (double zoom = map.MinZoomLevel; zoom <= map.MaxZoomLevel; zoom++)
			{
				var metersPerPixel = 40075017 * System.Math.Cos((double)pos.Coordinates.Latitude * System.Math.PI / 180) / System.Math.Pow(2, zoom + 8);

				var pixelRadius = (double)pos.Coordinates.Accuracy / metersPerPixel;

				zoomLevels.Add(pixelRadius);
			}

            // Index i plus MinZoomLevel gives back each stop's zoom. Linear interpolation fills
            // fractional zooms between the stops.
            var stops = zoomLevels.Select((x, i) => Expression.CreateStop(Expression.Literal(i + map.MinZoomLevel), Expression.Literal(x))).ToArray();

            accuracyLayer.SetProperties(PropertyFactory.CircleRadius(Expression.Interpolate(Expression.Linear(), Expression.Zoom(), stops)));
        }
        #endregion



        #region Geolocation animation

        private void MoveGeolocation(Feature ft)
		{
			geolocationSource.SetGeoJson(ft);
		}

		/// <summary>
		/// Anims the geolocation.
		/// </summary>
		/// <returns><c>true</c>, if geolocation was animed, <c>false</c> otherwise.</returns>

		/// <param name="newData">New geolocation value</param>
		/// <param name="duration">Duration.</param>
		/// <param name="geolocatorSource">Geolocator source.</param>
		private bool AnimateGeolocation(AnimatedGeolocation newData,
				uint duration,
				GeoJsonSource geolocatorSource)
		{
            // Starts from the last reported position and heading.
            currAnimatedGeolocation = new AnimatedGeolocation(
                Point.FromLngLat(
                    (double)_lastPos.Coordinates.Longitude,
                    (double)_lastPos.Coordinates.Latitude
                ),
                (double)_lastPos.Coordinates.Heading,
                newData.Options
            );

			// If an animation is still running, continue from its current interpolated value
			// rather than the last fix, so the marker doesn't jump back before moving on.
			if (animator != null && animator.IsStarted)
			{
				currAnimatedGeolocation = (AnimatedGeolocation)animator.AnimatedValue;
				animator.Cancel();
			}

			// The evaluator interpolates the two AnimatedGeolocation values; each frame's result
			// goes to the listener.
			animator = ValueAnimator.OfObject(
			new GeolocationAnimationTypeEvaluator()
			{

			},
			currAnimatedGeolocation,
			newData) as ValueAnimator;

			animator.SetDuration(duration);

			// A linear interpolator moves the marker at constant speed over the duration.
			animator.SetInterpolator(new LinearInterpolator());

			// The listener turns each frame into a feature with CreateGeolocationFeature and
			// pushes it through MoveGeolocation.
			animator.AddUpdateListener(new GeolocationAnimationUpdateListener(
				geolocatorSource, CreateGeolocationFeature, MoveGeolocation)
			);
			animator.Start();

			// Records the target as the current value once the animation has started.
			currAnimatedGeolocation = newData;

			return true;
		}



        #endregion
		#region IUserLocationTrackingService

		/// <summary>
		/// The explicit interface members below just forward to the base class.
		/// </summary>
		EventHandler<RMapUserTrackingMode> IUserLocationTrackingService.TrackingModeChange
        {
            get => base.TrackingModeChange;
            set => base.TrackingModeChange = value;
        }

        EventHandler<RMapUserTrackingMode> IUserLocationTrackingService.TrackingModeBreak
        {
            get => base.TrackingModeBreak;
            set => base.TrackingModeBreak = value;
        }

        void IUserLocationTrackingService.SetUserLocationVisibility(bool visible, RMapUserLocationOptions options) => base.SetUserLocationVisibility(visible, options);
        bool IUserLocationTrackingService.GetUserLocationVisibility() => base.GetUserLocationVisibility();
        void IUserLocationTrackingService.SetUserTrackingMode(RMapUserTrackingMode mode, bool animate, RMapUserTrackingModeOptions options) => base.SetUserTrackingMode(mode, animate, options);
        RMapUserTrackingMode IUserLocationTrackingService.GetUserTrackingMode() => base.GetUserTrackingMode();
        void IUserLocationTrackingService.ApplyOptions(RMapUserLocationOptions options) => base.ApplyOptions(options);
        void IUserLocationTrackingService.PanToCurrentTrackingMode(bool animate) => base.PanToCurrentTrackingMode(animate);

		#endregion

	}

	/// <summary>
	/// Bridges the animator to the map: on every frame it converts the animated value into a
	/// feature and replaces the source's data.
	/// </summary>
	public class GeolocationAnimationUpdateListener : Java.Lang.Object, ValueAnimator.IAnimatorUpdateListener
	{
		private readonly GeoJsonSource _geolocatorSource;
		private readonly Func<Point, RMapUserLocationOptions, double, Feature> _toFeature;
		private readonly Action<Feature> _moveGeolocation;

		public GeolocationAnimationUpdateListener(GeoJsonSource geolocatorSource,
												  Func<Point, RMapUserLocationOptions, double, Feature> toFeature,
												  Action<Feature> moveGeolocation)
		{
			_geolocatorSource = geolocatorSource;
			_toFeature = toFeature;
			_moveGeolocation = moveGeolocation;
		}

		public void OnAnimationUpdate(ValueAnimator animator)
		{
			// Skips the frame if the source or conversion delegate is missing.
			if (_geolocatorSource != null && _toFeature != null)
			{
				var animGeolocation = (AnimatedGeolocation)animator.AnimatedValue;
				var f = _toFeature(animGeolocation.Position, animGeolocation.Options, animGeolocation.Heading);
				_moveGeolocation(f);
			}
		}
	}

	/// <summary>
	/// Interpolates between two AnimatedGeolocation values for ValueAnimator: latitude and
	/// longitude linearly by fraction, heading through GeolocationHelper, with the result clamped
	/// to valid coordinates.
	/// </summary>
	public class GeolocationAnimationTypeEvaluator : Java.Lang.Object, ITypeEvaluator, IJavaObject, System.IDisposable, Java.Interop.IJavaPeerable
	{
		/// <summary>
		/// Holds the last value returned; each Evaluate call replaces it.
		/// </summary>
		AnimatedGeolocation geolocation;

		public Java.Lang.Object Evaluate(float fraction, Java.Lang.Object startValue, Java.Lang.Object endValue)
		{
			var start = startValue as AnimatedGeolocation;
			var end = endValue as AnimatedGeolocation;

			// E.g. fraction 0.5 from latitude 10 to 20 gives 15.
			double lat = start.Position.Latitude() +
				((end.Position.Latitude() - start.Position.Latitude()) * fraction);

			double lng = start.Position.Longitude() +
				((end.Position.Longitude() - start.Position.Longitude()) * fraction);

			var heading = GeolocationHelper.InterpolateHeading(start.Heading, end.Heading, (double)fraction);

			// Clamps latitude to −90…90 and longitude to −180…180.
			if (lat < -90.0)
			{
				lat = -90.0f;
			}

			if (lat > 90.0)
			{
				lat = 90.0f;
			}

			if (lng < -180.0)
			{
				lng = -180.0f;
			}

			if (lng > 180.0)
			{
				lng = 180.0f;
			}

			// Options are taken from the end value, so a frame already uses the target's options.
			geolocation = new AnimatedGeolocation(Point.FromLngLat(lng, lat), heading, end.Options);

			return geolocation;
		}
	}

	/// <summary>
	/// Derives from Java.Lang.Object so it can travel through ValueAnimator as a Java object value
	/// and be cast back in the evaluator and listener.
	/// </summary>
	public class AnimatedGeolocation : Java.Lang.Object
	{
		public Point Position { get; set; }
		public double Heading { get; set; }
		public RMapUserLocationOptions Options { get; set; }

		public AnimatedGeolocation(Point position, double heading, RMapUserLocationOptions options)
		{
			Position = position;
			Heading = heading;
			Options = options;
		}
	}
}
