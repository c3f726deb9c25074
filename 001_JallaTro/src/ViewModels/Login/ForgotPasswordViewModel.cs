/*
 * Runs a password-reset popup. The email field is checked for blank input as it changes, and the
 * send command asks AccountService to reset the password for that email. The result is reported
 * through the notification manager. A successful reset closes the popup; a failed one keeps it
 * open and shows an unknown-email note under the field.
 */
using System;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Account;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Service;
using JallaTro.ViewModels.Popup;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Login
{
    public class ForgotPasswordViewModel : PopupViewModel
    {
        private readonly ResourcesManager _resourcesManager;
        private readonly INotificationManager _notificationManager;

        private string _textEmail;
        public string TextEmail
        {
            get { return _textEmail; }
            set
            {
                // The note logic runs only when the value actually changed, because Set returns
                // false when the new value equals the old one.
                if (Set(ref _textEmail, value))
                {
                    if (string.IsNullOrWhiteSpace(_textEmail))
                    {
                        TextEmailNote = LocalizationManager.Localize("RegisterView_EmailMandatory");
                        EmailNoteVisible = true;
                    }
                    else
                    {
                        EmailNoteVisible = false;
                    }
                }
            }
        }

        private bool _emailNoteVisible;
        public bool EmailNoteVisible
        {
            get { return _emailNoteVisible; }
            set { Set(ref _emailNoteVisible, value); }
        }

        private string _textEmailNote;
        public string TextEmailNote
        {
            get { return _textEmailNote; }
            set { Set(ref _textEmailNote, value); }
        }

        public ICommand SendButtonCommand => new Command(async () =>
        {
            // The email is passed exactly as typed; the boolean the service returns decides which
            // feedback follows.
            var success = await IoC.Get<AccountService>().PasswordReset(TextEmail);
            ShowResultUI(success, TextEmail);
        });

        public ICommand CancelButtonCommand => new Command(() => { Close(); });

        public ForgotPasswordViewModel(IEventAggregator _eventAggregator, ResourcesManager resourcesManager, INotificationManager notificationManager) : base(_eventAggregator, LocalizationManager.Localize("LoginAnonView_ForgotPassword"))
        {
            _resourcesManager = resourcesManager;
            _notificationManager = notificationManager;

            // The note text is set up front, but the note stays hidden until the field is edited
            // to blank or a reset fails.
            TextEmailNote = LocalizationManager.Localize("RegisterView_EmailMandatory");
        }

        /// <summary>
        /// name fills the placeholder in the success description. A failure replaces the note text
        /// and makes it visible, so the message appears beside the field.
        /// </summary>
        private void ShowResultUI(bool success, string name = null)
        {
            try
            {
                if (success)
                {
                    _notificationManager.ShowNotification(
                        LocalizationManager.Localize("ForgotPasswordView_Success"),
                        string.Format(LocalizationManager.Localize("ForgotPasswordView_SuccessDescription"), name),
                        _resourcesManager.ColorGreen.ToHex());

                    Close();
                }
                else
                {
                    _notificationManager.ShowNotification(
                        LocalizationManager.Localize("ForgotPasswordView_Failure"),
                        LocalizationManager.Localize("ForgotPasswordView_FailureDescription"),
                        _resourcesManager.ColorRed.ToHex());

                    TextEmailNote = LocalizationManager.Localize("ForgotPassword_UnknownEmail");
                    EmailNoteVisible = true;
                }
            }
            catch (Exception e)
            {
                // Errors while showing notifications are logged and not rethrown, so a display
                // failure does not escape the command.
                logger.Error(e, "Exception when displaying password reset result UI: " + e.Message);
            }
        }
    }
}
