/*
 * Runs the registration popup. The setters check the email, the password length and the repeated
 * password as they change, and show or hide a note for each. The register command submits only
 * when no note is visible. The result comes from AccountService.RegisterUser and is reported by
 * notification: success closes the popup, and failure leaves it open for another try.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Account;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.ViewModels.Popup;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Login
{
    public class RegisterViewModel : PopupViewModel
    {
        private readonly ResourcesManager _resourcesManager;
        private readonly INotificationManager _notificationManager;
        private readonly AccountService _accountService;

        private string _textEmail;
        public string TextEmail
        {
            get { return _textEmail; }
            set
            {
                // Blank or whitespace-only input shows the email note; any other change hides it.
                if (Set(ref _textEmail, value))
                {
                    if (string.IsNullOrWhiteSpace(_textEmail))
                    {
                        EmailNoteVisible = true;
                    }
                    else
                    {
                        EmailNoteVisible = false;
                    }
                }
            }
        }

        private string _textName;
        public string TextName
        {
            get { return _textName; }
            set { Set(ref _textName, value); }
        }

        private string _textPassword;
        public string TextPassword
        {
            get { return _textPassword; }
            set
            {
                if (Set(ref _textPassword, value))
                {
                    // A non-blank password shorter than 8 characters shows the note. 'abc' (length
                    // 3) shows it, while an empty value hides it because blank input is not
                    // flagged here.
                    if (!string.IsNullOrWhiteSpace(_textPassword) && _textPassword.Length < 8)
                        PasswordNoteVisible = true;
                    else
                        PasswordNoteVisible = false;
                }
                // Runs on every assignment, even an unchanged one, so the repeat note always
                // matches the current pair of values.
                CheckIfPasswordsMatch();
            }
        }

        private string _textPasswordRepeat;
        public string TextPasswordRepeat
        {
            get { return _textPasswordRepeat; }
            set
            {
                Set(ref _textPasswordRepeat, value);
                CheckIfPasswordsMatch();
            }
        }

        private bool _emailNoteVisible;
        public bool EmailNoteVisible
        {
            get { return _emailNoteVisible; }
            set { Set(ref _emailNoteVisible, value); }
        }

        private bool _passwordNoteVisible;
        public bool PasswordNoteVisible
        {
            get { return _passwordNoteVisible; }
            set { Set(ref _passwordNoteVisible, value); }
        }

        private bool _passwordRepeatNoteVisible;
        public bool PasswordRepeatNoteVisible
        {
            get { return _passwordRepeatNoteVisible; }
            set { Set(ref _passwordRepeatNoteVisible, value); }
        }

        public ICommand RegisterButtonCommand => new Command(async () =>
        {
            // The notes serve as the validation state: any visible note blocks the request and
            // shows a spelling failure notice.
            if (PasswordRepeatNoteVisible || PasswordNoteVisible || EmailNoteVisible)
            {
                _notificationManager.ShowNotification(
                    LocalizationManager.Localize("RegisterView_Failure"),
                    LocalizationManager.Localize("RegisterView_FailureDescriptionSpelling"),
                    _resourcesManager.ColorRed.ToHex());

                return;
            }

            var success = await _accountService.RegisterUser(TextEmail, TextName, TextPassword);
            // The typed email fills the placeholder in the success text.
            await ShowResultUI(success, TextEmail);
        });

        public ICommand CancelButtonCommand => new Command(() => { Close(); });

        public RegisterViewModel(IEventAggregator _eventAggregator, ResourcesManager resourcesManager, INotificationManager notificationManager, AccountService accountService) : base(_eventAggregator, LocalizationManager.Localize("LoginAnonView_Register"))
        {
            _resourcesManager = resourcesManager;
            _notificationManager = notificationManager;
            _accountService = accountService;
        }

        /// <summary>
        /// Updates the repeat note only when both passwords are non-null. It is shown when both are
        /// non-empty and differ, and hidden when either is empty. string.Equals compares ordinally
        /// and case-sensitively, so 'Abc' and 'abc' show the note.
        /// </summary>
        private void CheckIfPasswordsMatch()
        {
	        try
	        {
		        if (TextPassword != null && TextPasswordRepeat is not null)
		        {
			        if (TextPasswordRepeat.Length > 0 && TextPassword.Length > 0)
			        {
				        if (TextPasswordRepeat.Equals(TextPassword))
					        PasswordRepeatNoteVisible = false;
				        else
					        PasswordRepeatNoteVisible = true;
			        }
			        else PasswordRepeatNoteVisible = false;
		        }
	        }
	        catch (Exception e)
	        {
		        // Errors are logged so that the setters calling this never throw to the binding.
		        logger.Error(e);
	        }
        }
        
        /// <summary>
        /// Same pattern as the password-reset popup, except that failure leaves the fields and
        /// notes unchanged.
        /// </summary>
        private async Task ShowResultUI(bool success, string name = "")
        {
            try
            {
                if (success)
                {
                    _notificationManager.ShowNotification(
                        LocalizationManager.Localize("RegisterView_Success"),
                        string.Format(LocalizationManager.Localize("RegisterView_SuccessDescription"), name),
                        _resourcesManager.ColorGreen.ToHex());

                    Close();
                }
                else
                {
                    _notificationManager.ShowNotification(
                        LocalizationManager.Localize("RegisterView_Failure"),
                        LocalizationManager.Localize("RegisterView_FailureDescription"),
                        _resourcesManager.ColorRed.ToHex());
                }
            }
            catch (Exception e)
            {
                logger.Error(e, "Exception when displaying register result UI: " + e.Message);
            }
        }
    }
}
