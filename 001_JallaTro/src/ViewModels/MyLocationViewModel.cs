/*
 * Shows the device's last known location as a set of labelled cards and can pull it again on
 * request. Activation or the refresh command reads the location from the sensor service and passes
 * it to Handle, which fills each card and also serves as the IHandle<LocationData> entry point.
 * Position, time, height, bearing and speed are formatted at once, while the nearest address and
 * road come from a reverse geocoding lookup that finishes later on a worker task. Each card's
 * loading flag is cleared once its part has been handled, even when no new text was written.
 */
using Caliburn.Micro;
using JallaTro.EventAggregatorMessage;
using JallaTro.Data.DTO;
using JallaTro.Data.Types.MyLocation;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Service;
using JallaTro.ViewModels.Other;
using Lanvatec.AppXam.CaliburnMicro;
using Lanvatec.AppXam.Permissions;
using Lanvatec.AppXam.Pages;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Net.Http;
using System.Security;
using System.Windows.Input;
using Xamarin.Forms;

namespace JallaTro.ViewModels
{
    /// <summary>
    /// Pairs a geocoding item with the list item type it is shown as.
    /// </summary>
    public class SavedLocationInfo
    {
        public IGeoCodingItem Item { get; set; }

        public SavedLocationListItemType Type { get; set; }

        public SavedLocationInfo(IGeoCodingItem item, SavedLocationListItemType type)
        {
            Item = item;
            Type = type;
        }
    }

    public class MyLocationViewModel : RScreen , IHandle<LocationData>
    {
        readonly SensorService _sensorService;

        readonly GeoCodingService _geoCodingService;
        readonly ResourcesManager _resourcesManager;


        /// <summary>
        /// The blue resource colour with alpha 0.6, so the footer is partly transparent.
        /// </summary>
        public Color CardFooterColor => Color.FromRgba(_resourcesManager.ColorSYRETECBlue.R, _resourcesManager.ColorSYRETECBlue.G, _resourcesManager.ColorSYRETECBlue.B, 0.6);
        bool isRefreshing = false;

        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set
            {
                Set(ref isRefreshing, value);
            }
        }

        /// <summary>
        /// A new Command is built on every get, so each binding receives its own instance.
        /// </summary>
        public ICommand RefreshPage
        {
            get
            {
                return new Command(async () => {
                    var permissionManager = IoC.Get<PermissionManager>();
                    // The refreshing flag is cleared before the permission check and the location
                    // read, not after them.
                    IsRefreshing = false;
                    if (await permissionManager.HasLocationPermission(true))
                    {
                        await ProcessLastKnownLocation();
                    }
                });
            }
        }

        /// <summary>
        /// Static so the field initializers below can call it while the instance is still being
        /// built.
        /// </summary>
        private static double SubTitleLabelSize
        {
            get
            {
                return Device.GetNamedSize(NamedSize.Subtitle, typeof(Label));
            }
        }

        /// <summary>
        /// Each card starts with a localized label, a layout option, a text alignment and, for the
        /// two geocoded cards, the subtitle font size.
        /// </summary>
        MyLocationEntry _gpsPosition = new MyLocationEntry(LocalizationManager.Localize("MyLocationView_GPSPosition"), LayoutOptions.EndAndExpand, TextAlignment.End);
        public MyLocationEntry GPSPosition
        {
            get { return _gpsPosition; }
            set
            {
                Set(ref _gpsPosition, value);
            }
        }

        MyLocationEntry _time = new MyLocationEntry(LocalizationManager.Localize("MyLocationView_Time"), null, TextAlignment.Center);
        public MyLocationEntry Time
        {
            get { return _time; }
            set
            {
                Set(ref _time, value);
            }
        }

        MyLocationEntry _nearestAddress = new MyLocationEntry(LocalizationManager.Localize("MyLocationView_NearestAddress"), LayoutOptions.EndAndExpand, TextAlignment.End, SubTitleLabelSize);
        public MyLocationEntry NearestAddress
        {
            get { return _nearestAddress; }
            set
            {
                Set(ref _nearestAddress, value);
            }
        }

        MyLocationEntry _nearestRoad = new MyLocationEntry(LocalizationManager.Localize("MyLocationView_NearestRoad"), LayoutOptions.EndAndExpand, TextAlignment.End, SubTitleLabelSize);
        public MyLocationEntry NearestRoad
        {
            get { return _nearestRoad; }
            set
            {
                Set(ref _nearestRoad, value);
            }
        }

        MyLocationEntry _altitude = new MyLocationEntry(LocalizationManager.Localize("MyLocationView_Height"), null, TextAlignment.Center);
        public MyLocationEntry Altitude
        {
            get { return _altitude; }
            set
            {
                Set(ref _altitude, value);
            }
        }

        MyLocationEntry _bearing = new MyLocationEntry(LocalizationManager.Localize("MyLocationView_Bearing"), null, TextAlignment.Center);
        public MyLocationEntry Bearing
        {
            get { return _bearing; }
            set
            {
                Set(ref _bearing, value);
            }
        }

        MyLocationEntry _speed = new MyLocationEntry(LocalizationManager.Localize("MyLocationView_Speed"), null, TextAlignment.Center);
        public MyLocationEntry Speed
        {
            get { return _speed; }
            set
            {
                Set(ref _speed, value);
            }
        }

        public MyLocationViewModel(IEventAggregator eventAggregator, SensorService sensorService, GeoCodingService geoCodingService, ResourcesManager resourcesManager) : base(eventAggregator, LocalizationManager.Localize("MyLocationView"))
        {
            _sensorService = sensorService;

            _geoCodingService = geoCodingService;
            _resourcesManager = resourcesManager;
        }

        /// <summary>
        /// Runs as async void: the location is read and shown before the side menu focus message is
        /// published and the base activation runs.
        /// </summary>
        protected override async void OnActivate()
        {
            await ProcessLastKnownLocation();
            _eventAggregator.PublishOnBackgroundThread(new MessageSideMenuFocusChange(GetType()));
            base.OnActivate();
        }

        /// <summary>
        /// When no location is known, nothing is handled and every card keeps its current state.
        /// </summary>
        async Task ProcessLastKnownLocation()
        {
            var loc = await _sensorService.GetLastKnownLocation();
            if (loc != null)
            {
                Handle(loc);
            }
        }

        public void Handle(LocationData msg)
        {

            // The map button is shown, and the whole location message is attached as its
            // parameter.
            _eventAggregator.PublishOnBackgroundThread(new JallaTro.EventAggregatorMessage.Map.MessageActivateMapButton() { Visible = true, Parameter = msg });
            
            // location data
            GPSPosition.FormatText($"{msg.Latitude:F6}{Environment.NewLine}{msg.Longitude:F6}");
            // The accuracy is put into a localized format string, so the resource text decides its
            // unit and wording.
            GPSPosition.FormatDescription(string.Format(LocalizationManager.Localize($"MyLocationView_GPSPosition_Accuracy"), msg.Accuracy));
            GPSPosition.IsLoading = false;

            // time
            Time.FormatText(string.Format(LocalizationManager.Localize($"MyLocationView_TimeString"), msg.Time.LocalDateTime));
            Time.IsLoading = false;

            // Gecoding
            Task.Run(async () => {
                // Longitude is passed before latitude. If the result is null, both geocoded cards
                // keep their text and their loading state.
                var gcdata = await _geoCodingService.Reverse(msg.Longitude, msg.Latitude);
                if (gcdata != null)
                {
                    if (gcdata.Count > 0 && gcdata[0] != null && gcdata[0].properties != null && gcdata[0].properties.Ad != null)
                    {
                        string nearestAddrDescFull = gcdata[0].properties.Ad.descr;
                        // Every comma becomes a line break, so "Street 1, Town" shows as two
                        // lines; the space after each comma stays at the start of the next line.
                        string nearestAddrDescBr = string.Join(Environment.NewLine, nearestAddrDescFull.Split(','));
                        NearestAddress.FormatText($"{nearestAddrDescBr}");
                    }
                    else
                    {
                        NearestAddress.FormatText(null);
                    }
                    NearestAddress.IsLoading = false;
                    if (gcdata.Count > 0 && gcdata[0] != null && gcdata[0].properties != null && gcdata[0].properties.Cesta != null)
                    {
                        NearestRoad.FormatText(gcdata[0].properties.Cesta.descr);
                        // The distance is rounded to whole metres, so 12.7 is shown as "(13m)".
                        NearestRoad.FormatDescription($"({gcdata[0].properties.Cesta.dist:F0}m)");
                    }
                    else
                    {
                        NearestRoad.FormatText(null);
                        NearestRoad.FormatDescription(null);
                    }
                    NearestRoad.IsLoading = false;
                }
            });

            // height
            if(msg.AltitudeAccuracy != 0)
            {
                Altitude.FormatText(string.Format(LocalizationManager.Localize($"MyLocationView_HeightString_Title"), msg.Altitude));
                Altitude.FormatDescription(string.Format(LocalizationManager.Localize($"MyLocationView_HeightString_Description"), msg.AltitudeAccuracy));
            }
            Altitude.IsLoading = false;

            // bearing
            if(msg.Bearing != 0)
            {
                // Negative bearings are wrapped into the 0 to 360 range: -45 becomes 315.
                while(msg.Bearing < 0)
                {
                    msg.Bearing +=360;
                }
                // Picks one of seven resource keys, numbered 0 to 6, from 60-degree sectors
                // centred on multiples of 60. For example, 100 gives (130)/60 = 2.17, so the key
                // suffix is 2. A bearing of 315 gives 345/60 = 5.75, so 5, and any bearing from
                // 330 up gives 6.
                double n = Math.Floor((msg.Bearing + 30) / 60);
                Bearing.FormatText(LocalizationManager.Localize($"MyLocationView_Bearing_{n}"));
                // Shows the bearing, after the wrap into range, rounded to whole degrees.
                Bearing.FormatDescription($"({msg.Bearing:F0})");
            }
            Bearing.IsLoading = false;

            // speed
            if(msg.Speed != 0)
            {
                // Metres per second shown in km/h, rounded to whole numbers. A speed of 0 leaves
                // the earlier text unchanged.
                Speed.FormatText($"{msg.Speed * 3.6:F0} km/h");
            }
            // This flag is cleared whether or not the speed text changed.
            Speed.IsLoading = false;

        }
    }
}
