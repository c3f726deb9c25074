/*
 * Runs a GDPR consent popup. Activation loads the saved location-tracking choice into
 * LocationTrackingAccepted, stamps GDPRLastPrompted with the current UTC time and saves. Close
 * writes the choice back and, when tracking is on, runs the location permission check before
 * closing through the base popup. The two link commands close the popup without saving and open
 * the legal page in a web view.
 */
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Localization.Manager;
using JallaTro.Settings;
using Lanvatec.AppXam.Permissions;
using Xamarin.Forms;
using JallaTro.ViewModels.Other;
using Application = Xamarin.Forms.Application;
using JallaTro.ViewModels.Popup;
using System;

namespace JallaTro.ViewModels.Popup
{
	public class GdprPromptViewModel : PopupViewModel
	{
		private readonly Settings.Settings _settings;

		private bool locationTrackingAccepted;

		/// <summary>
		/// Each read of this property builds a new Command around the same lambda.
		/// </summary>
		public ICommand TermsOfServiceTapCommand => new Command(() =>
		{
			OpenWebView(LocalizationManager.Localize("GdprPromptView_TermsOfService"), new UrlWebViewSource
			{
				Url = $"{_settings.LegalInfoUrl}/{Theme}{LocalizationManager.Localize("Link_TermsOfService")}"
			});
		});

		public ICommand PrivacyPolicyTapCommand => new Command(() =>
		{
			OpenWebView(LocalizationManager.Localize("GdprPromptView_PrivacyPolicy"), new UrlWebViewSource
			{
				Url = $"{_settings.LegalInfoUrl}/{Theme}{LocalizationManager.Localize("Link_PrivacyPolicy")}"
			});
		});

		/// <summary>
		/// Inserted between LegalInfoUrl and the localized link, so in dark mode the URL reads
		/// "{LegalInfoUrl}/dark_" followed by that link; otherwise nothing is added.
		/// </summary>
		private string Theme
		{
			get
			{
				if (Application.Current.UserAppTheme == OSAppTheme.Dark)
				{
					return "dark_";
				}

				return string.Empty;
			}
		}

		public ICommand CloseCommand => new Command(() =>
		{
			Close();
		});

		public bool LocationTrackingAccepted
		{
			get => locationTrackingAccepted;
			set
			{
				Set(ref locationTrackingAccepted, value);
			}
		}

		public GdprPromptViewModel(IEventAggregator eventAggregator,
			Settings.Settings settings) : base(eventAggregator, LocalizationManager.Localize("GdprPromptView"))
		{
			_settings = settings;
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			LocationTrackingAccepted = _settings.MonitorLocation;
			_settings.GDPRLastPrompted = DateTime.UtcNow;
			_settings.Save();
		}

		public async override void Close()
		{
			_settings.MonitorLocation = LocationTrackingAccepted;
			_settings.Save();

			if (_settings.MonitorLocation)
			{
				// The callback ignores res, so whenever it is invoked the popup closes with the
				// saved choice left as it is.
				await IoC.Get<PermissionManager>().LocationPermissionCheck((res) =>
				{
					base.Close();
				});
			}
			else
			{
				base.Close();
			}
		}

		private async void OpenWebView(string title, WebViewSource src)
		{
			// Calls base.Close rather than the override, so the tracking choice is neither saved
			// nor permission-checked before navigating.
			base.Close();
			await NavigateToViewModelAsync<WebViewModel>(new WebViewModelInfo
			{
				DisplayName = title,
				Source = src
			});
		}
	}
}
