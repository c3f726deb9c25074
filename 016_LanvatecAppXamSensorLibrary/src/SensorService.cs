/*
 * Collects the device accelerometer, orientation sensor and geolocator readings and publishes them
 * through the Caliburn event aggregator on a background thread. A timer that fires every 5 seconds
 * starts and stops geolocator listening based on EnableLocation and the location permission. Each
 * position, from the geolocator or from a mock provider, goes through ProcessNewLocationData,
 * which keeps a rolling accuracy average, filters the position, converts it to LocationData using
 * the current screen orientation, feeds location snapping, and then either hands it to route
 * extrapolation or publishes it directly. The flags and locks that guard position processing are
 * static, so they are shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using NLog;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Core.Interfaces;
using Lanvatec.AppXam.Permissions;
using Lanvatec.AppXam.SensorLibrary.DTO;
using Lanvatec.AppXam.SensorLibrary.Extensions;
using Lanvatec.AppXam.SensorLibrary.Interfaces;
using Xamarin.Essentials;

namespace Lanvatec.AppXam.SensorLibrary
{
    public class SensorService
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IEventAggregator _eventAggregator;
        private readonly IRouteExtrapolation _routeExtrapolation;
        private readonly PermissionManager _permissionManager;
        private readonly ILocationSnapping _locationSnapping;

        private IMockLocationProvider _mockLocationProvider;

        /// <summary>
        /// Moves the ProcessMockLocationData subscription from the old provider to the new one.
        /// Assigning a provider turns off real location, acceleration and orientation, and
        /// assigning null turns them back on. Re-assigning the same instance still leaves exactly
        /// one subscription.
        /// </summary>
        public IMockLocationProvider MockLocationProvider
        {
            get => _mockLocationProvider;
            set
            {
                if (_mockLocationProvider is
                    { })
                {
                    _mockLocationProvider.MockLocationUpdate -= ProcessMockLocationData;
                }

                _mockLocationProvider = value;
                if (_mockLocationProvider is
                    { })
                {
                    _mockLocationProvider.MockLocationUpdate += ProcessMockLocationData;
                }

                var enable = _mockLocationProvider is
                    null;
                this.EnableLocation = enable;
                this.EnableAcceleration = enable;
                this.EnableOrientation = enable;
            }
        }

        /// <summary>
        /// Defaults to true without calling Start. _routeExtrapolation.Start or Stop runs only when
        /// the setter is assigned, and runs on every assignment, even when the value does not
        /// change.
        /// </summary>
        private bool _enableExtrapolation = true;

        public bool EnableExtrapolation
        {
            get => _enableExtrapolation;
            set
            {
                _enableExtrapolation = value;
                if (value)
                {
                    _routeExtrapolation.Start();
                }
                else
                {
                    _routeExtrapolation.Stop();
                }
            }
        }

        private readonly Timer observeTimer;
        /// <summary>
        /// Static, so one overlapping position update is dropped across all SensorService
        /// instances, not per instance.
        /// </summary>
        private static bool currentPositionChangedRunning = false;
        private static readonly object currentPositionChangedLock = new object();
        private readonly IGeolocator geolocator;
        /// <summary>
        /// Defaults to false. The timer starts listening only while this is true and stops
        /// listening on the next tick after it turns false.
        /// </summary>
        public bool EnableLocation { get; set; }
        public bool EnableLocationFilter { get; set; }
        public bool EnableLastLocation { get; private set; }

        private bool _enableOrientation;
        private bool _enableAcceleration;
        /// <summary>
        /// Static lock that serialises ProcessNewLocationData for geolocator and mock positions
        /// alike, because both paths share the accuracy list and the last known position.
        /// </summary>
        private static readonly object locationLock = new object();
        /// <summary>
        /// Stores the flag first, so it keeps the requested value even if the sensor is unsupported
        /// or fails to start. Start or Stop runs only when the monitoring state actually differs.
        /// </summary>
        public bool EnableOrientation
        {
            get => _enableOrientation; set
            {
                _enableOrientation = value;
                try
                {
                    if (value && !OrientationSensor.IsMonitoring)
                    {
                        OrientationSensor.Start(SensorSpeed.Default);
                    }
                    else if (!value && OrientationSensor.IsMonitoring)
                    {
                        OrientationSensor.Stop();
                    }
                }

                catch (FeatureNotSupportedException f)
                {
                    logger.Warn(f, "Orientation sensor not supported.");
                }
                catch (Exception e)
                {
                    logger.Error(e, $"Error in {nameof(EnableOrientation)}");
                }
            }
        }

        /// <summary>
        /// Same pattern as EnableOrientation: the flag is stored first, the sensor is toggled only
        /// on a state change, and failures are logged instead of thrown.
        /// </summary>
        public bool EnableAcceleration
        {
            get => _enableAcceleration; set
            {
                _enableAcceleration = value;
                try
                {
                    if (value && !Accelerometer.IsMonitoring)
                    {
                        Accelerometer.Start(SensorSpeed.Default);
                    }
                    else if (!value && Accelerometer.IsMonitoring)
                    {
                        Accelerometer.Stop();
                    }
                }
                catch (FeatureNotSupportedException f)
                {
                    logger.Warn(f, "Accelerometer not supported.");
                }
                catch (Exception e)
                {
                    logger.Error(e, $"Error in {nameof(EnableAcceleration)}");
                }
            }
        }

        /// <summary>
        /// Rebuilt on each read from the last position that passed IsValidPositionData, using the
        /// current screen orientation and the source name LastKnownPosition. Returns null until a
        /// position has been accepted.
        /// </summary>
        public LocationData LastKnownPosition
        {
            get
            {
                if (_lastKnownPosition == null)
                {
                    return null;
                }
                return _lastKnownPosition.ToLocationData(nameof(this.LastKnownPosition),
                    screenOrientation);
            }
        }

        private Position _lastKnownPosition = null;
        /// <summary>
        /// Rolling window of the accuracies of the last 20 received positions, including positions
        /// that were later rejected.
        /// </summary>
        private IList<double> accuracies = new List<double>();

        /// <summary>
        /// Subscribes to the static Essentials sensor events, which do not start the sensors
        /// themselves; that happens through the Enable properties. The timer first fires after 5
        /// seconds and then every 5 seconds. When the geolocator is unsupported, geolocator stays
        /// null and the timer does nothing.
        /// </summary>
        public SensorService(IEventAggregator eventAggregator,
            IRouteExtrapolation routeExtrapolation,
            PermissionManager permissionManager,
            ILocationSnapping locationSnapping)
        {
            this._eventAggregator = eventAggregator;
            this._routeExtrapolation = routeExtrapolation;
            this._permissionManager = permissionManager;
            this._locationSnapping = locationSnapping;

            Accelerometer.ReadingChanged += OnAccelerometerReadingChanged;
            OrientationSensor.ReadingChanged += OnOrientationReadingChanged;

            this._eventAggregator.Subscribe(this);
            observeTimer = new Timer(OnObserveTimer, this, 5000, 5000);

            if (CrossGeolocator.IsSupported)
            {
                geolocator = CrossGeolocator.Current;
            }
        }

        ~SensorService()
        {
            if (observeTimer != null)
            {
                // Stops further callbacks with an infinite due time and period before disposing
                // the timer.
                observeTimer.Change(-1, -1);
                observeTimer.Dispose();
            }
        }

        /// <summary>
        /// Latest orientation quaternion; acceleration samples are dropped until the first one
        /// arrives.
        /// </summary>
        private Quaternion? _lastOrientation;
        private ILocationData lastLocationData;
        private double averageAccuracy;
        private ScreenData screenData;

        /// <summary>
        /// Converts each quaternion component to degrees as twice its arcsine; for example, Z =
        /// 0.7071 gives asin of π/4, doubled to π/2, which is 90 degrees. The raw quaternion is
        /// kept for rotating acceleration samples.
        /// </summary>
        private void OnOrientationReadingChanged(object sender, OrientationSensorChangedEventArgs e)
        {
            Quaternion orientation = e.Reading.Orientation;
            double pitch = Math.Asin(orientation.X) * 2.0 * 180.0 / Math.PI;
            double roll = Math.Asin(orientation.Y) * 2.0 * 180.0 / Math.PI;
            double rotation = Math.Asin(orientation.Z) * 2.0 * 180.0 / Math.PI;

            _lastOrientation = orientation;
            _eventAggregator?.PublishOnBackgroundThread(new OrientationData(pitch,
                roll,
                rotation));
        }

        private void OnAccelerometerReadingChanged(object sender,
            AccelerometerChangedEventArgs e)
        {
            if (_lastOrientation.HasValue)
            {
                // Rotates the device-frame acceleration by the last orientation and scales it from
                // g to m/s², so 1 g becomes 9.81.
                Vector3 rotated = Vector3.Transform(e.Reading.Acceleration,
                    _lastOrientation.Value);
                double multiplier = 9.81;
                double x = rotated.X * multiplier;
                double y = rotated.Y * multiplier;
                double z = rotated.Z * multiplier;

                _eventAggregator?.PublishOnBackgroundThread(new AccelerationData(x,
                    y,
                    z,
                    DateTime.UtcNow,
                    DateTime.UtcNow,
                    DateTime.UtcNow));
            }
        }

        /// <summary>
        /// Runs on a timer thread every 5 seconds as async void, so every exception must be caught
        /// here. Listening starts only when the geolocator exists, EnableLocation is true,
        /// permission is granted, geolocation is enabled and available, and the geolocator is not
        /// already listening. Without permission, or with EnableLocation off, an active listener is
        /// stopped and its handlers are detached.
        /// </summary>
        private async void OnObserveTimer(object sender)
        {
            try
            {
                if (geolocator != null)
                {
                    bool hasPerms = EnableLocation;
                    if (hasPerms)
                    {
                        hasPerms = await this._permissionManager.HasLocationPermission(false);
                    }

                    if (hasPerms)
                    {
                        if (geolocator.IsGeolocationEnabled && geolocator.IsGeolocationAvailable && !geolocator.IsListening)
                        {
                            geolocator.DesiredAccuracy = -2.0d;
                            ListenerSettings settings = new ListenerSettings()
                            {
                                ActivityType = ActivityType.AutomotiveNavigation,
                                DeferLocationUpdates = false,
                                DeferralDistanceMeters = null,
                                DeferralTime = null,
                                PauseLocationUpdatesAutomatically = false,
                                ListenForSignificantChanges = false,
                                AllowBackgroundUpdates = false,
                            };
                            // A zero minimum time and zero minimum distance request every update,
                            // and true asks for heading.
                            bool result = await geolocator.StartListeningAsync(TimeSpan.FromMilliseconds(0.0d), 0.0d, true, settings);
                            if (result)
                            {
                                // Detaching before attaching keeps exactly one subscription of
                                // each handler across restarts.
                                geolocator.PositionChanged -= OnGeolocatorPositionChanged;
                                geolocator.PositionError -= OnGeolocatorPositionError;

                                geolocator.PositionChanged += OnGeolocatorPositionChanged;
                                geolocator.PositionError += OnGeolocatorPositionError;
                                return;
                            }
                        }
                    }
                    else if (geolocator.IsListening)
                    {
                        await geolocator.StopListeningAsync();
                        geolocator.PositionChanged -= OnGeolocatorPositionChanged;
                        geolocator.PositionError -= OnGeolocatorPositionError;
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Warn(ex);
            }
        }

        /// <summary>
        /// Any position error stops listening and detaches the handlers. Because IsListening then
        /// becomes false, the next timer tick with permission starts listening again.
        /// </summary>
        private async void OnGeolocatorPositionError(object sender, PositionErrorEventArgs e)
        {
            try
            {
                await geolocator.StopListeningAsync();
                geolocator.PositionChanged -= OnGeolocatorPositionChanged;
                geolocator.PositionError -= OnGeolocatorPositionError;
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// A position that arrives while another is still being processed is dropped rather than
        /// queued. The flag is read before taking the lock, so two calls can slip past it, but the
        /// lock still runs them one after another.
        /// </summary>
        private void OnGeolocatorPositionChanged(object sender, PositionEventArgs e)
        {
            if (SensorService.currentPositionChangedRunning)
            {
                return;
            }

            lock (SensorService.currentPositionChangedLock)
            {
                SensorService.currentPositionChangedRunning = true;
                try
                {
                    ProcessNewLocationData(e.Position,
                        nameof(this.OnGeolocatorPositionChanged));
                    // A DebugPosition is built only if some subscriber handles that type.
                    if (_eventAggregator.HandlerExistsFor(typeof(DebugPosition)))
                    {
                        _eventAggregator?.PublishOnBackgroundThread(new DebugPosition(e.Position,
                            DateTime.UtcNow));
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex);
                }
                finally
                {
                    SensorService.currentPositionChangedRunning = false;
                }
            }
        }

        /// <summary>
        /// Returns the platform's cached fix converted with the current orientation, without
        /// filtering and without updating any state here. Returns null when geolocation is
        /// unsupported, disabled or not permitted, when there is no fix, or on any exception.
        /// </summary>
        public async Task<LocationData> GetLastKnownLocation()
        {
            try
            {
                bool allow = CrossGeolocator.IsSupported && geolocator != null
                    && geolocator.IsGeolocationEnabled;
                if (allow)
                {
                    allow = await _permissionManager.HasLocationPermission(false);
                }

                if (allow)
                {
                    Position position = await geolocator.GetLastKnownLocationAsync();
                    if (position != null)
                    {
                        return position.ToLocationData(nameof(this.GetLastKnownLocation),
                            screenOrientation);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            return null;
        }

        /// <summary>
        /// Prefers the route extrapolation's last published value. Otherwise it falls back to the
        /// last LocationData that this service published directly, which is null before the first
        /// one.
        /// </summary>
        public ILocationData GetLastPublishedLocationData()
        {
            if (_routeExtrapolation != null
                && _routeExtrapolation.LastPublished != null)
            {
                return _routeExtrapolation.LastPublished;
            }
            else
            {
                return lastLocationData;
            }
        }


        /// <summary>
        /// Mock positions pass through the same filtering as real ones, but with a null source and
        /// without the drop-if-busy guard. They are still serialised by locationLock.
        /// </summary>
        private void ProcessMockLocationData(object sender, Position data)
        {
            this.ProcessNewLocationData(data, null);
            if (_eventAggregator.HandlerExistsFor(typeof(DebugPosition)))
            {
                _eventAggregator?.PublishOnBackgroundThread(new DebugPosition(data,
                    true));
            }
        }


        /// <summary>
        /// The accuracy is added before validation, so a new reading is judged against an average
        /// that already includes it. For example, with 19 readings at 5 and a new one at 20, the
        /// average is 115 / 20 = 5.75 and the limit is 7.1875, so the new reading counts as
        /// inaccurate.
        /// </summary>
        private void ProcessNewLocationData(Position position,
            string source = null)
        {
            lock (locationLock)
            {
                try
                {
                    accuracies.Add(position.Accuracy);
                    if (accuracies.Count > 20)
                    {
                        accuracies.RemoveAt(0);
                    }

                    averageAccuracy = accuracies.Average();

                    if (IsValidPositionData(position))
                    {
                        // Time is replaced with the moment of receipt, while validity checks still
                        // compare the fix's own Timestamp values.
                        DateTimeOffset timestamp = DateTimeOffset.UtcNow;
                        // Stored before publishing, so even if a later step throws, this position
                        // becomes the comparison base for the next one.
                        this._lastKnownPosition = position;
                        var locationData = position.ToLocationData(source,
                            this.screenData?.Orientation ?? ScreenOrientationMode.Portrait);
                        locationData.Time = timestamp;
                        this._locationSnapping?.Update(locationData);

                        // When extrapolation is on and reports Enabled after Update, this method
                        // does not publish and lastLocationData is left unchanged. Otherwise,
                        // including when Update throws, the data is published directly.
                        bool published = false;
                        if (this.EnableExtrapolation)
                        {
                            try
                            {
                                _routeExtrapolation.Update(locationData);
                                published = _routeExtrapolation.Enabled;
                            }
                            catch (Exception e2)
                            {
                                logger.Error(e2, $"Error in {nameof(this.ProcessNewLocationData)} - updating extrapolation");
                            }
                        }

                        if (!published)
                        {
                            this.PublishLocationData(locationData);
                        }
                    }
                }
                catch (Exception e)
                {
                    logger.Error(e, $"Error in {nameof(this.ProcessNewLocationData)}");
                }
            }
        }

        private void PublishLocationData(LocationData ld)
        {
            // Recorded before publishing, so GetLastPublishedLocationData can return it when
            // extrapolation has published nothing.
            lastLocationData = ld;
            _eventAggregator?.PublishOnBackgroundThread(ld);
        }

        /// <summary>
        /// Rejects anything outside the fixed longitude and latitude box. The first position inside
        /// the box is accepted without further checks; later ones are compared with the last
        /// accepted position.
        /// </summary>
        private bool IsValidPositionData(Position position)
        {
            // Valid position within the expected region?
            // lon: 8.7140783 .. 23.2690252
            // lat: 40.6702247 .. 49.0666669
            if (position.Longitude < 8.7140783 || position.Longitude > 23.2690252
                || position.Latitude < 40.6702247 || position.Latitude > 49.0666669)
                return false;
            if (this._lastKnownPosition == null)
            {
                return true;
            }


            // Requires the new fix to be at least 500 ms newer. For example, with the last fix at
            // 10.000 s, a new fix at 10.400 s gives 9.900 and is rejected, while one at 10.500 s
            // gives 10.000, which is not greater, so it passes.
            if ((this._lastKnownPosition.Timestamp
                > position.Timestamp.Subtract(TimeSpan.FromMilliseconds(500))))
            {
                // fast fail
                // ignore new position if you get 2 consecutive points with the same timestamp
                // ignore timestamps that are too close
                return false;
            }

            // The last position is re-judged against the current average, not the average at the
            // time it was received.
            bool newPositionIsInaccurate = this.IsPositionDataInaccurate(position);
            bool lastPositionIsInaccurate = this.IsPositionDataInaccurate(this._lastKnownPosition);

            // After an inaccurate position, a new inaccurate one passes only if its accuracy value
            // is strictly lower. After an accurate position, any inaccurate one is rejected.
            if (lastPositionIsInaccurate)
            {
                // last position was inaccurate
                if (newPositionIsInaccurate && position.Accuracy >= this._lastKnownPosition.Accuracy)
                {
                    // if this one is not better, fail
                    return false;
                }
            }
            else
            {
                // last position was accurate
                if (newPositionIsInaccurate)
                {
                    // new position is inaccurate, fail
                    return false;
                }
                else
                {
                    // both are accurate
                    // compute distance between them
                    (double x1, double y1) = GisHelper.Convert2Epsg3912(position.Longitude, position.Latitude);
                    (double x2, double y2) = GisHelper.Convert2Epsg3912(this._lastKnownPosition.Longitude, this._lastKnownPosition.Latitude);
                    // Both points are projected with GisHelper.Convert2Epsg3912 before measuring,
                    // so the distance can be compared with the accuracy values.
                    double distance = GisHelper.Length((x1, y1), (x2, y2));

                    // The distance check applies only when the new accuracy is above 10. For
                    // example, accuracies of 15 and 12 with a distance of 8 are rejected, while a
                    // distance of 20 is accepted.
                    if (position.Accuracy > 10.0d)
                    {
                        if (distance < this._lastKnownPosition.Accuracy || distance < position.Accuracy)
                        {
                            // if distance is smaller than the accuracy of either point, fail
                            return false;
                        }
                    }
                }
            }

            // position is fine
            return true;
        }

        /// <summary>
        /// A position counts as inaccurate above 30, above 1.25 times the rolling average, or when
        /// altitude, speed and heading are all exactly zero.
        /// </summary>
        private bool IsPositionDataInaccurate(Position position)
        {
            return position.Accuracy > 30
                || position.Accuracy > this.averageAccuracy * 1.25
                || (position.Altitude == 0.0d && position.Speed == 0.0d && position.Heading == 0.0d);
        }

        /// <summary>
        /// Portrait until NotifyOfScreenOrientationChange supplies data, and again if it is given
        /// null.
        /// </summary>
        private ScreenOrientationMode screenOrientation
        {
            get
            {
                if (this.screenData == null)
                {
                    return Core.Classes.ScreenOrientationMode.Portrait;
                }
                return this.screenData.Orientation;
            }
        }

        /// <summary>
        /// Affects only conversions made after this call; positions that were already published
        /// keep their bearing.
        /// </summary>
        public void NotifyOfScreenOrientationChange(ScreenData data)
        {
            this.screenData = data;
        }
    }
}
