/*
 * While recording is on, incoming DebugPosition messages are stored; they are then posted as a
 * JSON array to the configured location-record URL, with a green or red notification for the
 * outcome. A failed post moves the points into a separate cache, which
 * PublishCachedRecordedLocation can retry, and a successful retry clears it. The same handler can
 * also draw each incoming position on the map as a debug user location when ShowDebugLocation is
 * set, whether or not recording is on. The map view comes from the IoC container on first use
 * rather than from the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Resources;
using JallaTro.Settings;
using Newtonsoft.Json;
using Plugin.Geolocator.Abstractions;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.HttpClient;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.SensorLibrary.DTO;

namespace JallaTro.Service
{
    public class LocationRecordService :
        IHandle<DebugPosition>
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly Settings.Settings _settings;
        private readonly INotificationManager _notificationManager;

        // To send recorded location we need connection and timer to do that later is 
        // very risky because we can dispose of recorded location just for timing reasons...
        private string debugLocRecordPostUrl => _settings.LocationRecordUrl;
        /// <summary>
        /// Holds the points gathered since the last publish. It is emptied after every post
        /// attempt, whether it succeeded or not.
        /// </summary>
        private readonly IList<Position> recordedLocations = new List<Position>();
        /// <summary>
        /// Holds only the points of the most recent failed post, since each failure replaces it
        /// with a new list.
        /// </summary>
        private IList<Position> cachedRecordedLocations = new List<Position>();

        private readonly ResourcesManager _resourcesManager;

        private readonly RHttpClient _httpClient;
        private bool showDebugLocation;
        private RMapView _mapView;

        public LocationRecordService(IEventAggregator eventAggregator,
            Settings.Settings settings,
            INotificationManager notificationManager,
            ResourcesManager resourcesManager)
        {
            _eventAggregator = eventAggregator;
            _settings = settings;
            _notificationManager = notificationManager;
            _resourcesManager = resourcesManager;

            _httpClient = new RHttpClient();
            
            _eventAggregator.Subscribe(this);
        }

        public bool HasCachedLocations => cachedRecordedLocations.Count > 0;
        public bool Recording { get; private set; }

        public bool ShowDebugLocation
        {
            get => showDebugLocation;
            set
            {
                showDebugLocation = value;
                // Turning the display off also removes the debug marker already drawn. Turning it
                // on draws nothing until the next position arrives.
                if (!value)
                    MapView.ClearUserDebugLocation();
            }
        }

        /// <summary>
        /// Resolved lazily, so the container is queried only when the map is first needed: display
        /// toggled off, or a position arriving with display on.
        /// </summary>
        private RMapView MapView => _mapView ??= IoC.Get<RMapView>();

        public void StartRecording()
        {
            Recording = true;
        }

        public async Task StopRecording()
        {
            // Recording is cleared before awaiting the post, so positions that arrive during the
            // upload are not added to the list being sent.
            Recording = false;

            // Send reported points to server
            await PublishRecordedLocation();
        }

        /// <summary>
        /// Send reported points to server
        /// </summary>
        /// <returns></returns>
        public async Task PublishRecordedLocation()
        {
            // An empty list sends nothing and shows a red notification instead.
            if (recordedLocations.Count > 0)
            {
                var data = JsonConvert.SerializeObject(recordedLocations);
                HttpResponseMessage response = await _httpClient.PostJsonStringAsync(debugLocRecordPostUrl, data);

                if (response != null && response.IsSuccessStatusCode)
                {
                    _notificationManager.ShowNotification(
                        "Recorded locations",
                        $"Successfully posted recorded locations (status code {response.StatusCode}).",
                        _resourcesManager.ColorGreen.ToHex());
                }
                else
                {
                    // Example: three points fail to post, so the cache holds those three and the
                    // recorded list is emptied. If a later batch of two also fails, the cache then
                    // holds only the two.
                    _notificationManager.ShowNotification(
                        "Recorded locations",
                        "Failed to post recorded locations.",
                        _resourcesManager.ColorRed.ToHex());

                    // Cache recorded locations in case internet connection is not available
                    cachedRecordedLocations = recordedLocations.ToList();
                }

                // Clear recorded locations in both cases
                recordedLocations.Clear();
            }
            else
            {
                _notificationManager.ShowNotification(
                    "Recorded locations",
                    "Recorded locations list is empty.",
                    _resourcesManager.ColorRed.ToHex());
            }
        }

        public async Task PublishCachedRecordedLocation()
        {
            // With an empty cache the method returns without any notification, unlike
            // PublishRecordedLocation.
            if (cachedRecordedLocations.Count > 0)
            {
                var data = JsonConvert.SerializeObject(cachedRecordedLocations);
                HttpResponseMessage response = await _httpClient.PostJsonStringAsync(debugLocRecordPostUrl, data);

                if (response != null && response.IsSuccessStatusCode)
                {
                    _notificationManager.ShowNotification(
                        "Recorded locations",
                        $"Successfully posted recorded locations (status code {response.StatusCode}).",
                        _resourcesManager.ColorGreen.ToHex());

                    // Only a successful post clears the cache, so a failed retry leaves it in
                    // place for another attempt.
                    cachedRecordedLocations.Clear();
                }
                else
                {
                    _notificationManager.ShowNotification(
                        "Recorded locations",
                        "Failed to post recorded locations.",
                        _resourcesManager.ColorRed.ToHex());
                }
            }
        }

        public void Handle(DebugPosition msg)
        {
            // Record what we are this getting from Caliburn Micro listener on user location
            if (Recording)
            {
                // Sets the orientation on the incoming message instance itself. The stored entry
                // is a new DebugPosition built from the message and the orientation.
                msg.Screen = JallaTroForms.ScreenOrientation;
                recordedLocations.Add(new DebugPosition(msg, JallaTroForms.ScreenOrientation));
            }

            // Just display recorded location from our services
            if (ShowDebugLocation && MapView != null)
            {
                // Reached only when display is on. The && check means MapView is not resolved
                // while display is off.
                MapView.HandleNewUserDebugLocation(new RMapUserLocation
                {
                    Coordinates = new RMapUserLocationCoordinates
                    {
                        // Mapbox doesn't use all information above
                        Longitude = msg.Longitude,
                        Latitude = msg.Latitude,
                        Heading = msg.Heading,
                        Speed = msg.Speed,
                        Accuracy = msg.Accuracy,
                        Altitude = msg.Altitude,
                        AltitudeAccuracy = msg.AltitudeAccuracy
                    }
                });
            }
        }
    }
}
