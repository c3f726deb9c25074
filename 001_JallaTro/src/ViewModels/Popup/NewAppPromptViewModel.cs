/*
 * Asks the user whether to take part, with yes, no and later answers. Each answer sets
 * NewApplicationPrompted and goes through ShowWarning. ShowWarning closes this popup, shows the
 * warning popup unless SpecialWarningShown is already set, and persists settings. Yes also posts a
 * role change for the signed-in user to RoleUrl and refreshes the account. Without a user, it
 * undoes the flag and shows an error alert.
 */
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.Data;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Service;
using JallaTro.Settings;
using Lanvatec.AppXam.HttpClient;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Res = JallaTro.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using JallaTro.ViewModels.Popup;
using System.Collections.Generic;

namespace JallaTro.ViewModels.Popup
{
	public class NewAppPromptViewModel : PopupViewModel
	{
		#region Fields

		private readonly Settings.Settings _settings;
		private readonly ShellViewModel _shellVm;
		private readonly PopupService _popupService;
		private readonly RHttpClient _httpClient;
		private readonly AccountService _accountService;
		private readonly MapEventReportService _mapEventReportService;
		private readonly ResourcesManager _resourcesManager;

		#endregion

		#region Public Properties

		public Color HeaderBackgroundColor => _resourcesManager.ColorSYRETECBlue;

		public Color YesButtonColor => _resourcesManager.ColorGreen;

		public Color NoButtonColor => _resourcesManager.ColorRed;

		public Color LaterButtonColor => _resourcesManager.ColorBlue;

		public ICommand YesTapCommand => new Command(async () =>
		{
			try
			{
				_settings.NewApplicationPrompted = true;
				// The flag set above is already persisted inside ShowWarning before the account
				// lookup, so the no-user branch has to reset it and save again.
				await ShowWarning(); 

				var user = await _accountService.GetUser();
				if (user != null)
				{
					_httpClient.AccessToken = user.AccessToken;
					await _httpClient.PostJsonObjectAsync(_settings.RoleUrl, new UserRoleChange
					{
						Name = _settings.CITSTesterRole,
						Comment = "Prijava preko aplikacije DT+"
					});

					await _accountService.RefreshUser();
				}
				else
				{
					// Resetting the flag leaves the user counted as not yet prompted, since no
					// role change could be requested without a signed-in user.
					_settings.NewApplicationPrompted = false;
					_settings.Save();
					await _shellVm.DisplayAlert(
						LocalizationManager.Localize("Error"),
						LocalizationManager.Localize("NewAppPromptView_ParticipateSubmitError"),
						LocalizationManager.Localize("OK"));
				}
			}
			catch (Exception e)
			{
				// Any failure in the lookup, the post or the refresh is only logged; by this point
				// ShowWarning has already closed the popup.
				logger.Error(e, "Error in YesTapCommand");
			}
		});

		public ICommand NoTapCommand => new Command(async () =>
		{
			_settings.NewApplicationPrompted = true;
			await ShowWarning(); 
		});

		public ICommand LaterTapCommand => new Command(async () =>
		{
			// Later leaves the flag false, yet it still closes the popup, may show the warning,
			// and saves.
			_settings.NewApplicationPrompted = false;
			await ShowWarning();
		});

		#endregion

		#region Constructors

		public NewAppPromptViewModel(IEventAggregator eventAggregator,
			Settings.Settings settings,
			ShellViewModel shellVm,
			PopupService popupService,
			RHttpClient httpClient,
			AccountService accountService,
			MapEventReportService mapEventReportService,
			ResourcesManager resourcesManager) : base(eventAggregator)
		{
			_settings = settings;
			_shellVm = shellVm;
			_popupService = popupService;
			_httpClient = httpClient;
			_accountService = accountService;
			_mapEventReportService = mapEventReportService;
			_resourcesManager = resourcesManager;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Closes first so the warning popup appears on its own. The Save at the end persists the
		/// NewApplicationPrompted value set by the caller and, the first time through,
		/// SpecialWarningShown.
		/// </summary>
		private async Task ShowWarning()
		{
			this.Close();

			if (!_settings.SpecialWarningShown)
			{
				await _popupService.ShowPopup<WarningPopupViewModel>(
					new PopupAnimations.SlideUpAnimation(),
					new WarningPopupData()
					{
						Paragraphs = new List<string>()
						{
							LocalizationManager.Localize("WarningPopupView_Content_p1"),
							LocalizationManager.Localize("WarningPopupView_Content_p2")
						}
					});

				// Set only after the ShowPopup call completes and saved just below, so later calls
				// skip the warning.
				_settings.SpecialWarningShown = true;
			}

			_settings.Save();
		}

		#endregion
	}
}
