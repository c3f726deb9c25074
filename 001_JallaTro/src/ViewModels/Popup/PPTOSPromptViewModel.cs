/*
 * Lets the user continue only after accepting both the privacy policy and the terms of service,
 * with an optional location-tracking switch. The constructor seeds all three switches from
 * settings. The two consent setters re-raise CanContinue and CloseButtonOpacity, so the close
 * button enables and dims. CloseCommand does nothing until both consents are given. It then
 * optionally runs the location permission check and calls PrepareClose, which copies the switches
 * into settings, closes the popup and persists.
 */
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Localization.Manager;
using JallaTro.Settings;
using Lanvatec.AppXam.Permissions;
using Xamarin.Forms;
using JallaTro.Views.Popup;
using JallaTro.ViewModels.Other;
using JallaTro.Views.Other;
using Application = Xamarin.Forms.Application;
using JallaTro.ViewModels.Popup;

namespace JallaTro.ViewModels.Popup
{
	public class PPTOSPromptViewModel : PopupViewModel
	{
		private readonly JallaTro.Settings.Settings _settings;
		private bool privacyPolicyAccepted;
		private bool termsOfServiceAccepted;
		private bool locationTrackingAccepted;

		/// <summary>
		/// 0.4 dims the button while CanContinue is false, for example when the privacy policy is
		/// accepted but the terms are not.
		/// </summary>
		public double CloseButtonOpacity => CanContinue ? 1 : 0.4;

		public ICommand CloseCommand => new Command(async () =>
		{
			if (CanContinue)
			{
				if (LocationTrackingAccepted)
				{
					// The callback ignores res, so whenever it is invoked the switches are saved
					// and the popup closes with tracking left as chosen.
					await IoC.Get<PermissionManager>().LocationPermissionCheck((res) =>
					{
						PrepareClose();
					});
				}
				else
				{
					PrepareClose();
				}

			}
		});

		public bool CanContinue => PrivacyPolicyAccepted && TermsOfServiceAccepted;

		public bool PrivacyPolicyAccepted
		{
			get => privacyPolicyAccepted;
			set
			{
				Set(ref privacyPolicyAccepted, value);
				RefreshProperties();
			}
		}

		public bool TermsOfServiceAccepted
		{
			get => termsOfServiceAccepted;
			set
			{
				Set(ref termsOfServiceAccepted, value);
				RefreshProperties();
			}
		}

		public bool LocationTrackingAccepted
		{
			get => locationTrackingAccepted;
			// No RefreshProperties here, because tracking plays no part in CanContinue.
			set
			{
				Set(ref locationTrackingAccepted, value);
			}
		}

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

		public ICommand TermsOfServiceTapCommand => new Command(() =>
		{
			// The interpolated string becomes a WebViewSource through the implicit string
			// conversion in Xamarin.Forms; in dark mode Theme adds the dark_ prefix after
			// LegalInfoUrl.
			OpenWebView(LocalizationManager.Localize("TermsOfService"), $"{_settings.LegalInfoUrl}/{Theme}{LocalizationManager.Localize("Link_TermsOfService")}");
		});

		public ICommand PrivacyPolicyTapCommand => new Command(() =>
		{
			OpenWebView(LocalizationManager.Localize("PrivacyPolicy"), $"{_settings.LegalInfoUrl}/{Theme}{LocalizationManager.Localize("Link_PrivacyPolicy")}");
		});

		public PPTOSPromptViewModel(IEventAggregator eventAggregator, JallaTro.Settings.Settings settings)
			: base(eventAggregator)
		{
			_settings = settings;

			PrivacyPolicyAccepted = _settings.PrivacyPolicyAccepted;
			TermsOfServiceAccepted = _settings.TermsOfServiceAccepted;
			LocationTrackingAccepted = _settings.MonitorLocation;
		}

		protected override void OnActivate()
		{
			base.OnActivate();

			RefreshProperties();
		}

		/// <summary>
		/// Only copies values into the settings object; PrepareClose writes them out afterwards
		/// with _settings.Save.
		/// </summary>
		private void Save()
		{
			_settings.PrivacyPolicyAccepted = PrivacyPolicyAccepted;
			_settings.TermsOfServiceAccepted = TermsOfServiceAccepted;
			_settings.MonitorLocation = LocationTrackingAccepted;
		}

		private async void OpenWebView(string title, WebViewSource src)
		{
			// Closes without Save, so switch changes are not written to settings when a legal page
			// is opened.
			Close();
			await IoC.Get<ShellViewModel>().NavigateToViewModelAsync<WebViewModel>(new WebViewModelInfo
			{
				DisplayName = title,
				Source = src
			});
		}

		private void RefreshProperties()
		{
			NotifyOfPropertyChange(() => CanContinue);
			NotifyOfPropertyChange(() => CloseButtonOpacity);
		}

		private void PrepareClose()
		{
			Save();
			Close();
			_settings.Save();
		}
	}
}
