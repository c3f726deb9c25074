/*
 * Edits the notification settings of a route passed in as Parameter. Assigning a UserRouteLegacy
 * builds localized day and time-of-day options, pre-selects them from the route's first
 * notification and creates the enable switch. NotificationsEnabled and AdditionalOptionsOpacity
 * follow that switch. On deactivation the choices are written back into the route as at most one
 * notification and saved through MyRoutesManager behind an activity indicator.
 */
using Caliburn.Micro;
using JallaTro.Data.UserRoute;
using JallaTro.Data.Routes.Managers;
using JallaTro.Data.Routes;
using JallaTro.Localization;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Service;
using JallaTro.ViewModels.Item;
using Lanvatec.AppXam.Controls;
using System;
using Res = JallaTro.Resources;
using System.Collections.Generic;
using Lanvatec.AppXam.CaliburnMicro;
using System.Linq;
using Xamarin.Forms;
using JallaTro.ViewModels.Popup;

namespace JallaTro.ViewModels.Popup
{
	public class RouteNotificationsViewModel : PopupViewModel
	{
		#region Fields

		private readonly ResourcesManager _resourcesManager;
		private readonly MyRoutesManager _myRoutesManager;
		private readonly PopupService _popupService;
		private string _title;

		#endregion

		#region Public Properties

		public ItemSwitchViewModel ToggleItem { get; private set; }

		public string Title
		{
			get => _title;
			set => Set(ref _title, value);
		}

		private IList<TextBoolNotificationDay> _dayOptions = new List<TextBoolNotificationDay>();
		public IList<TextBoolNotificationDay> DayOptions
		{
			get => _dayOptions;
			set => Set(ref _dayOptions, value);
		}

		private IList<TextBoolTimeSpan> _timeOfDayOptions = new List<TextBoolTimeSpan>();
		public IList<TextBoolTimeSpan> TimeOfDayOptions
		{
			get => _timeOfDayOptions;
			set => Set(ref _timeOfDayOptions, value);
		}

		public override object Parameter
		{
			get => parameter;
			set
			{
				// Set returns false when the same object is assigned again, so reassigning the
				// current route neither rebuilds the options nor discards the user's selections.
				if (Set(ref parameter, value))
				{
					if (value is UserRouteLegacy item)
					{
						Title = item.Title;

						DayOptions = new List<TextBoolNotificationDay>()
						{
							new TextBoolNotificationDay() { Text = LocalizationManager.Localize("Monday"), Day = NotificationDay.Monday },
							new TextBoolNotificationDay() { Text = LocalizationManager.Localize("Tuesday"), Day = NotificationDay.Tuesday },
							new TextBoolNotificationDay() { Text = LocalizationManager.Localize("Wednesday"), Day = NotificationDay.Wednesday },
							new TextBoolNotificationDay() { Text = LocalizationManager.Localize("Thursday"), Day = NotificationDay.Thursday },
							new TextBoolNotificationDay() { Text = LocalizationManager.Localize("Friday"), Day = NotificationDay.Friday },
							new TextBoolNotificationDay() { Text = LocalizationManager.Localize("Saturday"), Day = NotificationDay.Saturday },
							new TextBoolNotificationDay() { Text = LocalizationManager.Localize("Sunday"), Day = NotificationDay.Sunday },
						};

						// The ranges are hours of the day. Night runs from 21 to 6, so its From is
						// later than its To, and All day ends at 24 hours, which is 86400 seconds.
						TimeOfDayOptions = new List<TextBoolTimeSpan>()
						{
							new TextBoolTimeSpan() { Text = LocalizationManager.Localize("RouteEditor_Notifications_Morning"), From = TimeSpan.FromHours(6), To = TimeSpan.FromHours(9) },
							new TextBoolTimeSpan() { Text = LocalizationManager.Localize("RouteEditor_Notifications_BeforeNoon"), From = TimeSpan.FromHours(9), To = TimeSpan.FromHours(12) },
							new TextBoolTimeSpan() { Text = LocalizationManager.Localize("RouteEditor_Notifications_Afternoon"), From = TimeSpan.FromHours(12), To = TimeSpan.FromHours(17) },
							new TextBoolTimeSpan() { Text = LocalizationManager.Localize("RouteEditor_Notifications_Evening"), From = TimeSpan.FromHours(17), To = TimeSpan.FromHours(21) },
							new TextBoolTimeSpan() { Text = LocalizationManager.Localize("RouteEditor_Notifications_Night"), From = TimeSpan.FromHours(21), To = TimeSpan.FromHours(6) },
							new TextBoolTimeSpan() { Text = LocalizationManager.Localize("RouteEditor_Notifications_AllDay"), From = TimeSpan.FromHours(0), To = TimeSpan.FromHours(24) },
						};

						var notification = item.Notifications.FirstOrDefault();
						if (notification != null)
						{
							// Keeping the stored notification means OnDeactivate updates that
							// object rather than the fresh one from the field initializer.
							_userRouteNotification = notification;

							foreach (var opt in DayOptions)
								opt.Enabled = notification.Days.HasFlag(opt.Day);

							foreach (var opt in TimeOfDayOptions)
								opt.Enabled = notification.StartSeconds == opt.From.TotalSeconds && notification.StopSeconds == opt.To.TotalSeconds;
						}

						// The switch starts on only when the route already had a notification; its
						// command re-raises the two dependent properties after each toggle.
						ToggleItem = new ItemSwitchViewModel()
						{
							DtIcon = DtLabelNames.BellParkedIcon,
							DtIconColor = _resourcesManager.ColorSYRETECBlue,
							Title = LocalizationManager.Localize("NotificationSettingsView_EnableNotifications"),
							IsToggled = notification != null,
							CmdAction = new Command(() =>
							{
								NotifyOfPropertyChange(() => NotificationsEnabled);
								NotifyOfPropertyChange(() => AdditionalOptionsOpacity);
							})
						};
						// Raised here as well because ToggleItem itself has no change notification
						// and was just replaced.
						NotifyOfPropertyChange(() => NotificationsEnabled);
						NotifyOfPropertyChange(() => AdditionalOptionsOpacity);
					}
				}
			}
		}

		public bool NotificationsEnabled => ToggleItem != null && ToggleItem.IsToggled;

		public double AdditionalOptionsOpacity
		{
			get
			{
				// 0.5 dims the day and time options while notifications are off.
				if (!NotificationsEnabled)
					return 0.5;

				return 1;
			}
		}

		public System.Windows.Input.ICommand OkButton => new Command(() =>
		{
			this.Close();
		});

		#endregion

		#region Constructors

		public RouteNotificationsViewModel(IEventAggregator eventAggregator,
			ResourcesManager resourcesManager,
			MyRoutesManager myRoutesManager, 
			PopupService popupService) : base(eventAggregator, LocalizationManager.Localize("RouteEditor_Notifications"))
		{
			_resourcesManager = resourcesManager;
			_myRoutesManager = myRoutesManager;
			_popupService = popupService;
		}

		/// <summary>
		/// A selectable option row. Enabled raises a change notification so the view follows
		/// selections, while Text is set once when the row is built.
		/// </summary>
		public class TextBool : PropertyChangedBase
		{
			public string Text { get; set; }

			private bool _enabled;
			public bool Enabled
			{
				get => _enabled;
				set => Set(ref _enabled, value);
			}
		}

		public class TextBoolNotificationDay : TextBool
		{
			public NotificationDay Day { get; set; }
		}

		public class TextBoolTimeSpan : TextBool
		{
			public TimeSpan From { get; set; }
			public TimeSpan To { get; set; }
		}

		/// <summary>
		/// Replaced by the route's first notification when one exists; otherwise this new instance
		/// is filled in and added when the switch is on.
		/// </summary>
		private Notification _userRouteNotification = new Notification();
		#endregion

		#region Methods

		protected async override void OnDeactivate(bool close)
		{
			base.OnDeactivate(close);

			// Nothing is written unless a UserRouteLegacy was passed as Parameter.
			if (_userRouteNotification != null && Parameter is UserRouteLegacy route)
			{
				await _popupService.ShowActivityIndicatorPopup();

				route.Title = Title;

				// The list is replaced, so a route saved with the switch off ends up with no
				// notifications, and any notifications beyond the first are dropped.
				route.Notifications = new List<Notification>();

				if (ToggleItem.IsToggled)
				{
					// Reset before OR-ing so that deselected days from the stored notification do
					// not survive; with Monday and Wednesday enabled, Days ends as Monday |
					// Wednesday.
					_userRouteNotification.Days = NotificationDay.None;
					foreach (var item in DayOptions.Where(x => x.Enabled))
					{
						_userRouteNotification.Days |= item.Day;
					}

					// Only the first enabled option in list order is used, so Morning wins if
					// several are enabled; with none enabled, the window is stored as 0 to 1
					// second.
					var timeOption = TimeOfDayOptions.FirstOrDefault(x => x.Enabled);
					if (timeOption != null)
					{
						_userRouteNotification.StartSeconds = (int)timeOption.From.TotalSeconds;
						_userRouteNotification.StopSeconds = (int)timeOption.To.TotalSeconds;
					}
					else
					{
						_userRouteNotification.StartSeconds = 0;
						_userRouteNotification.StopSeconds = 1;
					}

					route.Notifications.Add(_userRouteNotification);
				}

				await _myRoutesManager.Save(route);
				_popupService.HideActivityIndicatorPopup();
			}
		}

		#endregion
	}
}
