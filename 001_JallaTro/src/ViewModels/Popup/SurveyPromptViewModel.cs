/*
 * Offers a survey with yes, no and later buttons. Yes closes the popup, marks SurveyPrompted and
 * saves. If the signed-in user then has a non-blank NameId, it opens SurveyUrl with that id as the
 * id query parameter through Device.OpenUri. No and later only close, leaving SurveyPrompted
 * untouched.
 */
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.Localization;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Settings;
using System;
using Res = JallaTro.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using JallaTro.ViewModels.Popup;

namespace JallaTro.ViewModels.Popup
{
	public class SurveyPromptViewModel : PopupViewModel
	{
		#region Fields

		private readonly Settings.Settings _settings;
		private readonly AccountService _accountService;
		private readonly ResourcesManager _resourcesManager;

		#endregion

		#region Public Properties

		public Color HeaderBackgroundColor => _resourcesManager.ColorSYRETECBlue;

		public Color YesButtonColor => _resourcesManager.ColorSYRETECBlue;

		public Color NoButtonColor => _resourcesManager.ColorRed;

		public Color LaterButtonColor => _resourcesManager.ColorBlue;

		public System.Windows.Input.ICommand YesTapCommand => new Command(async () =>
		{
			try
			{
				// Closed and marked before the account lookup, so the prompt counts as answered
				// even if no user is found or the lookup throws.
				this.Close();

				_settings.SurveyPrompted = true;
				_settings.Save();

				var user = await _accountService.GetUser();
				if (user != null && !string.IsNullOrEmpty(user.NameId) && !string.IsNullOrWhiteSpace(user.NameId))
				{
					string userId = user.NameId;
					string language = AppResources.Culture.TwoLetterISOLanguageName;
					
					// Marshalled to the UI thread; with a NameId of abc the URI becomes
					// "{SurveyUrl}?id=abc".
					Execute.OnUIThread(() => { Xamarin.Forms.Device.OpenUri(new Uri($"{this._settings.SurveyUrl}?id={userId}")); });
				}
			}
			catch (Exception e)
			{
				logger.Error(e, "Error in YesTapCommand");
			}
		});

		public System.Windows.Input.ICommand NoTapCommand => new Command(() =>
		{
			this.Close();
		});

		public System.Windows.Input.ICommand LaterTapCommand => new Command(() =>
		{
			this.Close();
		});

		#endregion

		#region Constructors

		public SurveyPromptViewModel(IEventAggregator eventAggregator,
			Settings.Settings settings,
			AccountService accountService,
			ResourcesManager resourcesManager) : base(eventAggregator)
		{
			_settings = settings;
			_accountService = accountService;
			_resourcesManager = resourcesManager;
		}

		#endregion
	}
}
