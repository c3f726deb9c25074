using System;
using System.Reflection;
using System.Threading.Tasks;

using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using NLog;

using Lanvatec.AppXam.Data.Types;
using Lanvatec.AppXam.Pages.Attributes;

namespace Lanvatec.AppXam.Pages {
	/// <summary>
	/// Base view model that tracks how long the screen was active and exposes navigation that
	/// always runs on the UI thread.
	/// </summary>
	public abstract class RScreen : Screen, INavigationService {

		protected static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		protected readonly IEventAggregator _eventAggregator;

		public RScreen(IEventAggregator eventAggregator, string displayName = null) {
			_eventAggregator = eventAggregator;

			DisplayName = displayName;

			// Subscription happens here and again on each activation, because deactivation
			// unsubscribes.
			_eventAggregator?.Subscribe(this);
		}


		#region Activate/Deactivate

		/// <summary>
		/// Updates Screen Display Name to match associated tab display name.
		/// </summary>
		protected virtual void UpdateDisplayName() { }

		// Currently active track.
		private DateTimeOffset? activated;

		/// <summary>
		/// Initialize metric tracking before activation.
		/// </summary>
		protected override void OnActivate() {
			// Start time is kept in UTC so the stored duration does not depend on time zone
			// changes.
			activated = DateTimeOffset.UtcNow; // mark track start date

			_eventAggregator?.Subscribe(this);

			UpdateDisplayName();

			base.OnActivate();
		}

		/// <summary>
		/// Save metrics unless IgnoreRScreenMetrics attribute is applied.
		/// </summary>
		protected override void OnDeactivate(bool close) {
			// Screens marked with IgnoreRScreenMetrics are excluded from recording; a screen never
			// activated records nothing either.
			var attr = this.GetType().GetCustomAttribute<IgnoreRScreenMetrics>();

			if (activated.HasValue && attr == null) {
				RScreenMetrics.Save(new MetricsData() {
					Type = this.GetType().ToString(),
					Activated = activated.Value.ToUnixTimeMilliseconds(),
					Deactivated = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds()
				});
			}

			// Unsubscribing on deactivation stops hidden screens from handling events until they
			// are activated again.
			_eventAggregator?.Unsubscribe(this);

			base.OnDeactivate(close);
		}

		#endregion

		#region INavigationService instance methods

		/// <summary>
		/// Go back to preview page via NavigationService.
		/// </summary>
		public async Task GoBackAsync(bool animated = true) {
			await Execute.OnUIThreadAsync(async () => {
				await NavigationService?.GoBackAsync(animated);
			});
		}
		/// <summary>
		/// Navigate to new view via NavigationService by view type.
		/// </summary>
		public async Task NavigateToViewAsync(Type viewType, object parameter = null, bool animated = true) {
			await Execute.OnUIThreadAsync(async () => {
				await NavigationService?.NavigateToViewAsync(viewType, parameter, animated);
			});
		}
		/// <summary>
		/// Navigate to new view via NavigationService by view generic type.
		/// </summary>
		public async Task NavigateToViewAsync<T>(object parameter = null, bool animated = true) {
			await Execute.OnUIThreadAsync(async () => {
				await NavigationService?.NavigateToViewAsync<T>(parameter, animated);
			});
		}
		/// <summary>
		/// Navigate to new view via NavigationService by ViewModel type.
		/// </summary>
		public async Task NavigateToViewModelAsync(Type viewModelType, object parameter = null, bool animated = true) {
			// A null type is ignored silently; navigation failures here are logged rather than
			// thrown to the caller.
			if (viewModelType == null) {
				return;
			}

			await Execute.OnUIThreadAsync(async () => {
				try {
					await NavigationService?.NavigateToViewModelAsync(viewModelType, parameter, animated);
				} catch (Exception e) {
					logger.Error(e);
				}
			});
		}
		/// <summary>
		/// Navigate to new view via NavigationService by ViewModel generic type.
		/// </summary>
		public async Task NavigateToViewModelAsync<T>(object parameter = null, bool animated = true) {
			await Execute.OnUIThreadAsync(async () => {
				await NavigationService?.NavigateToViewModelAsync<T>(parameter, animated);
			});
		}
		/// <summary>
		/// Go back to RootPage via NavigationService.
		/// </summary>
		public async Task GoBackToRootAsync(bool animated = true) {
			await Execute.OnUIThreadAsync(async () => {
				await NavigationService?.GoBackToRootAsync(animated);
			});
		}

		#endregion

		public INavigationService NavigationService {
			get {
				// Resolved from the container on each access rather than held, so the current
				// registered service is used.
				return IoC.Get<INavigationService>();
			}
		}
	}
}
