/*
 * Hosts a map view that is built once the binding context becomes a ZemljevidViewModel, seeding it
 * with the device's last known location when location monitoring is on, and overlays tappable
 * control buttons on it. Changes to view model properties show, hide, add or remove some of those
 * buttons. Messages from the event aggregator drive the connectivity warning button, the
 * stop-audio button and the drawing of routes, events and waypoints. The connectivity and audio
 * handlers do nothing until the map view and buttons exist. The compass hide timer is shared by
 * the property-change handler and HideCompassControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Audio;
using JallaTro.Data.DTO.Routing;
using JallaTro.Data.Types;
using JallaTro.Data.UserRoute;
using JallaTro.EventAggregatorMessage;
using JallaTro.Extensions;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Settings;
using JallaTro.ViewModels;
using Lanvatec.AppXam.CaliburnMicro;
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Controls.Data;
using Lanvatec.AppXam.Core;
using Lanvatec.AppXam.Map;
using Lanvatec.AppXam.Map.DTO;
using Lanvatec.AppXam.Map.Views;
using Lanvatec.AppXam.SensorLibrary;
using Lanvatec.Owin.Common.GeoJSON;
using Lanvatec.Owin.Common.GeoJSON.Geometry;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ZemljevidView : RContentView, IHandle<Status>, IHandle<MessageConnectivity>, IHandle<MessageMapDataLocal>
	{
		/// <summary>
		/// Subscribed in the constructor, so the Handle methods receive messages published on this
		/// aggregator.
		/// </summary>
		private readonly IEventAggregator _eventAggregator;
		/// <summary>
		/// Created in OnBindingContextChanged and null until the binding context is a
		/// ZemljevidViewModel.
		/// </summary>
		private RMapView _mapView;

		private RMapControlView reportEventButton;
		private RMapControlView compassButton;
		private RMapControlView warningButton;
		private RMapControlView stopAudioButton;
		private RMapControlView myLocationButton;
		private RMapControlView naPotiButton;

		/// <summary>
		/// One-shot timer with an infinite period. It is armed with a 2500 ms delay and disarmed
		/// with Timeout.Infinite.
		/// </summary>
		private readonly Timer compassButtonHideTimer;

		public ZemljevidView()
		{
			InitializeComponent();

			_eventAggregator = IoC.Get<IEventAggregator>();
			_eventAggregator.Subscribe(this);

			// The single-argument Timer constructor leaves the due time infinite, so nothing fires
			// until Change arms it. The callback marshals to the UI thread before hiding the
			// compass over 1000 ms.
			compassButtonHideTimer = new Timer(s => Execute.OnUIThread(async () => { await _mapView.Controls.HideControl(compassButton, 1000); }));
		}

		/// <summary>
		/// The last location is awaited before the map view is created. The buttons and the
		/// property handler are set up only when the context is a ZemljevidViewModel.
		/// </summary>
		protected override async void OnBindingContextChanged()
		{
			base.OnBindingContextChanged();

			var context = BindingContext;
			
			if (context is ZemljevidViewModel vm)
			{
				var lastLoc = await GetLastLoc();

				_mapView = new RMapView(vm.MapViewOptions);

				var settings = IoC.Get<Settings.Settings>();
				// The cached location is applied only when the settings allow location monitoring.
				if (lastLoc != null && settings.MonitorLocation)
				{
					_mapView.HandleNewUserLocation(lastLoc);
				}

				MapViewContainer.Content = _mapView;

				var container = IoC.Get<SimpleContainer>() ?? new SimpleContainer();
				container.NewInstance(_mapView);

				//report event button
				reportEventButton = new RMapControlView
				{
					ImageLight = "mid_kolobar_B.png",
					ImageDark = "mid_kolobar_W.png",
					Command = new Command(() => { IoC.Get<ZemljevidWrapperViewModel>().ReportEventButtonTapCommand.Execute(null); })
				};
				// The offsets depend on the button's own size, so they are recomputed on every
				// size change. For example, a 100×60 button gets TranslationX -15 and TranslationY
				// 10.
				reportEventButton.SizeChanged += (s, e) =>
				{
					reportEventButton.TranslationX = -reportEventButton.Width / 2 + 35;
					reportEventButton.TranslationY = reportEventButton.Height / 2 - 20;
				};
				//only one position available for this button, not dynamic
				_mapView.Controls.AddControl(reportEventButton, RMapControlPosition.Lower_right, 0, 0);

				compassButton = new RMapControlView
				{
					ImageLight = new FileImageSource {File = "mid_kompas_B.png"},
					ImageDark = new FileImageSource {File = "mid_kompas_W.png"},
					Command = vm.OnCompassTap as Command
				};
				// Rotation follows vm.CompassButtonRotation through the binding instead of being
				// set by hand.
				compassButton.SetBinding(RotationProperty, nameof(vm.CompassButtonRotation));
				_mapView.Controls.AddControl(compassButton, RMapControlPosition.Upper_right, 1, 0);

				// Not added here. Handle(MessageConnectivity) adds it at slot 0,2 and assigns its
				// command.
				warningButton = new RMapControlView
				{
					ImageLight = new FileImageSource {File = "mid_warning_L.png"},
					ImageDark = new FileImageSource {File = "mid_warning_D.png"}
					//visibility bound to not connected flag, because it's connected with internet connection and gps
				};

				// Added only when audio reports Playing and removed when it goes Idle.
				stopAudioButton = new RMapControlView
				{
					Command = vm.OnAudioStopTap as Command,
					ImageLight = new FileImageSource {File = "mid_stop_B.png"},
					ImageDark = new FileImageSource {File = "mid_stop_W.png"}
				};

				myLocationButton = new RMapControlView
				{
					Command = vm.OnTrackingModeButtonTap as Command,
					ImageLight = vm.TrackingModeButtonImage,
					ImageDark = vm.TrackingModeButtonImageDark
				};
				_mapView.Controls.AddControl(myLocationButton, RMapControlPosition.Upper_right, 0, 0);

				// Starts hidden and detached, and is added or removed as NaPotiControlVisible
				// changes. Its command moves an open overlay to anchor 1 and otherwise opens the
				// overlay.
				naPotiButton = new RMapControlView
				{
					IsVisible = false,
					Command = new Command(() =>
					{
						var shellVM = IoC.Get<ZemljevidWrapperViewModel>();
						if (shellVM.NavigationOverlayState == VerticalSlideViewState.Open)
							shellVM.NavigationOverlayToAnchor(1);
						else shellVM.NavigationOverlayOpen();
					}),
					ImageLight = new FileImageSource {File = "mid_na_poti_B.png"},
					ImageDark = new FileImageSource {File = "mid_na_poti_W.png"}
				};

				// Sets the initial visibility; later changes arrive through the PropertyChanged
				// handler below.
				compassButton.IsVisible = vm.CompassButtonVisible;
				vm.PropertyChanged += async (s, e) =>
				{
					if (e.PropertyName.Equals(nameof(vm.CompassButtonVisible)))
					{
						if (vm.CompassButtonVisible)
						{
							// Disarms any pending delayed hide first, so the timer cannot hide the
							// button that was just shown.
							compassButtonHideTimer.Change(Timeout.Infinite, Timeout.Infinite);
							await _mapView.Controls.ShowControl(compassButton, 250);
						}
						else
						{
							// Hiding is delayed 2.5 s by a timer and runs on the UI thread; showing the
							// button again within that window cancels it, so a brief toggle
							// doesn't flicker the button.
							compassButtonHideTimer.Change(2500, Timeout.Infinite);
						}
					}

					// The images are not bound, so both variants are copied whenever either one
					// changes.
					if (e.PropertyName.Equals(nameof(vm.TrackingModeButtonImage)) ||
					    e.PropertyName.Equals(nameof(vm.TrackingModeButtonImageDark)))
					{
						myLocationButton.ImageLight = vm.TrackingModeButtonImage;
						myLocationButton.ImageDark = vm.TrackingModeButtonImageDark;
					}
					
					if (e.PropertyName.Equals(nameof(vm.NaPotiControlVisible)))
					{
						if (vm.NaPotiControlVisible)
						{
							_mapView.Controls.AddControl(naPotiButton, RMapControlPosition.Upper_right, 0, 0);
						}
						else
						{
							await _mapView.Controls.RemoveControl(naPotiButton, 250);
						}
					}
				};
			}
		}

		public async Task HideCompassControl()
		{
			// Stops a pending delayed hide so it does not run again after this immediate hide.
			compassButtonHideTimer.Change(Timeout.Infinite, Timeout.Infinite);

			await _mapView.Controls.HideControl(compassButton, 1000);
		}

		public void HideStopControl()
		{
			_mapView.Controls.RemoveControl(stopAudioButton, 250);
		}

		public void Handle(MessageConnectivity msg)
		{
			Execute.OnUIThread(async () =>
			{
				if (warningButton == null || _mapView == null) return;
				// The warning shows when either flag is bad. For example, RecentlyGotLocation true
				// and InternetConnected false shows the button with the Wi-Fi text.
				var visibility = !msg.RecentlyGotLocation || !msg.InternetConnected;
				var info = GetWarningString(msg);


				// The command is rebuilt on each message, so the alert shows the text for the
				// latest state.
				warningButton.Command = new Command(async () => { await IoC.Get<ShellViewModel>().DisplayAlert(LocalizationManager.Localize("Warning"), info, LocalizationManager.Localize("OK")); });

				if (visibility)
				{
					_mapView.Controls.AddControl(warningButton, RMapControlPosition.Upper_right, 0, 2);
				}
				else
				{
					await _mapView.Controls.RemoveControl(warningButton, 250);
				}
			});
		}

		public void Handle(Status message) //audio status
		{
			Execute.OnUIThread(() =>
			{
				if (stopAudioButton == null || _mapView == null) return;
				// Statuses other than Idle or Playing leave the button as it is.
				if (message.PlayerStatus == AudioStatus.Idle)
				{
					//hiding the map view audio visualization when audio is done
					HideStopControl();
				}
				else if (message.PlayerStatus == AudioStatus.Playing)
				{
					_mapView.Controls.AddControl(stopAudioButton, RMapControlPosition.Upper_right, 0, 3);
				}
			});
		}

		/// <summary>
		/// Runs on the publishing thread. It builds one RMapViewRoute per route, all sharing the
		/// same events collection, and then hands them to the map with the selected index.
		/// </summary>
		public void Handle(MessageMapDataLocal msg)
		{
			var resManager = IoC.Get<ResourcesManager>();

			var routes = msg.Routes;
			if (routes.Count > 0)
			{
				//draw on map
				var eventsCollection = new FeatureCollection<object, object>();
				// When no route matches SelectedRoute, the first route is selected, as when none is
				// given.
				var selectedIndex = Math.Max(0, routes.ToList().FindIndex(r => r.Id.Equals(msg.SelectedRoute)));

				// Events are collected only for the selected route. Without HighlightEvents the
				// collection keeps no features assigned here.
				if (msg.HighlightEvents)
				{
					var route = routes[selectedIndex];

					eventsCollection.features = route.Events.Select(e =>
					{
						GenericData props = null;
						IGeometry geometry = null;

						// The bound data can be one of three feature types; the properties and
						// geometry are copied from whichever one matches.
						if (e.Data.ContentEntry.BindedData is Feature<Delo> delo)
						{
							props = delo.properties;
							geometry = delo.geometry;
						}
						else if (e.Data.ContentEntry.BindedData is Feature<Dogodki> dogodki)
						{
							props = dogodki.properties;
							geometry = dogodki.geometry;
						}
						else if (e.Data.ContentEntry.BindedData is Feature<GenericData> generic)
						{
							props = generic.properties;
							geometry = generic.geometry;
						}

						return new Feature<object>
						{
							properties = props,
							geometry = "EPSG:3912".Equals(e.Data.ContentEntry.Projection) ? geometry.Convert2Epsg4326() : geometry
						};
					}).Where(x => x != null).ToList();
				}

				var lst = new List<RMapViewRoute>();

				for (var i = 0; i < routes.Count; i++)
				{
					var route = routes[i];

					// Each routing feature is copied into a Feature<object>, keeping its
					// properties, geometry and crs.
					var line = route.Routing.features
						.Select(ft => new Feature<object>(ft.properties) {geometry = ft.geometry, crs = ft.crs}).ToList();

					var waypoints = route.Routing.GetStartViaEndWaypoints();
					// Marker colours are assigned before the waypoints are copied below: green for
					// start, red for end and orange for any other waypoint.
					waypoints.Apply(w =>
					{
						var color = resManager.ColorOrange;
						if (w.properties.Type.Equals(RoutingNewInstructionsFeature.WayPointLabel_Start))
						{
							color = resManager.ColorGreen;
						}
						else if (w.properties.Type.Equals(RoutingNewInstructionsFeature.WayPointLabel_End))
						{
							color = resManager.ColorRed;
						}

						w.properties.Icon = color.ToMapMarker();
					});

					// FCD and the label are looked up by route id. A missing entry yields an empty
					// list or an empty label feature.
					lst.Add(new RMapViewRoute
					{
						Line = new FeatureCollection<object, object> {features = line},
						FCD = msg.FCD.ContainsKey(route.Id)
							? msg.FCD[route.Id].Select(ft =>
								new Feature<object>(ft.properties) {geometry = ft.geometry, crs = ft.crs}).ToList()
							: new List<Feature<object>>(),
						WayPoints = new FeatureCollection<object, object>
						{
							features = waypoints.Select(ft =>
								new Feature<object>(ft.properties) {geometry = ft.geometry, crs = ft.crs}).ToList()
						},
						Events = eventsCollection,
						Label = msg.Labels.ContainsKey(route.Id)
							? msg.Labels[route.Id]
							: new Feature<IRMapViewLabelFeatureProperties>()
					});
				}

				_mapView.ShowRoutes(lst, selectedIndex);
			}
			else
			{
				// An empty route list clears every route from the map.
				_mapView.ClearRoutes();
			}
		}

		/// <summary>
		/// Returns null when no last known location exists, so the caller skips seeding the map.
		/// </summary>
		private async Task<RMapUserLocation> GetLastLoc()
		{
			var service = IoC.Get<SensorService>();
			var loc = await service.GetLastKnownLocation();

			if (loc != null)
			{
				var location = new RMapUserLocation();

				// A negative bearing is shifted into the 0–360 range; for example, -90 becomes
				// 270.
				var bearing = loc.Bearing < 0.0 ? loc.Bearing + 360.0 : loc.Bearing;

				location.Coordinates.Longitude = loc.Longitude;
				location.Coordinates.Latitude = loc.Latitude;
				location.Coordinates.Heading = bearing;
				location.Coordinates.Accuracy = loc.Accuracy;
				location.Coordinates.Altitude = loc.Altitude;
				location.Coordinates.Speed = loc.Speed;
				// The time is stamped as now rather than taken from the fix.
				location.Time = DateTime.UtcNow;

				return location;
			}

			return null;
		}

		/// <summary>
		/// Maps the two flags to a text. When both flags are false, the combined text is returned.
		/// When both are true, the combined text is also returned, though the button is then
		/// removed.
		/// </summary>
		private string GetWarningString(MessageConnectivity msg)
		{
			if (!msg.RecentlyGotLocation && msg.InternetConnected)
			{
				return LocalizationManager.Localize("Info_NotConnected_Location");
			}

			if (msg.RecentlyGotLocation && !msg.InternetConnected)
			{
				return LocalizationManager.Localize("Info_NotConnected_WiFi");
			}

			return LocalizationManager.Localize("Info_NotConnected_LocationWiFi");
		}
	}
}
