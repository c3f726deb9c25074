/*
 * Backs the login screen, which offers three ways to sign in: email and password through
 * AccountService, or Google or Facebook through a browser sign-in that returns an authorization
 * code. Each path reports success or failure with a coloured notification. The commands do not
 * navigate after a successful login. Instead, the LoggedInStatusChangeData message moves the
 * screen to the page named in Parameter, or back to the root. The constructor registers a handler
 * that keeps the orientation flag current.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Account;
using JallaTro.Account.Publishing;
using JallaTro.Data;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Service;
using JallaTro.Settings;
using JallaTro.Abstract;
using Lanvatec.AppXam.Core.Classes;
using Lanvatec.AppXam.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.ViewModels.Login
{
    /// <summary>
    /// Assigned to Parameter to say where the login screen goes once a user logs in;
    /// RedirectPageParameter is passed along with RedirectPageType.
    /// </summary>
    public class LoginBehaviourData
    {
        public Type RedirectPageType { get; set; }
        public object RedirectPageParameter { get; set; }
        public bool ShowSpecialWarning { get; set; }
    }

    public class LoginViewModel : RScreen, IHandle<LoggedInStatusChangeData>
    {
        private readonly Settings.Settings _settings;
        private readonly AccountService _accountService;
        private readonly PopupService _popupService;
        private readonly ResourcesManager _resourcesManager;
        private readonly INotificationManager _notificationManager;

        private LoginBehaviourData parameter;
        public LoginBehaviourData Parameter
        {
            get => parameter;
            set => Set(ref parameter, value);
        }

        private string _textEmail;
        public string TextEmail
        {
            get { return _textEmail; }
            set { Set(ref _textEmail, value); }
        }

        private string _textPassword;
        public string TextPassword
        {
            get { return _textPassword; }
            set { Set(ref _textPassword, value); }
        }

        public Color GoogleButtonColor
        {
            get { return Color.FromHex("#D34836"); }
        }

        public Color FacebookButtonColor
        {
            get { return Color.FromHex("#3C5A99"); }
        }

        public ICommand BackCommand => new Command(async () => { await GoBackAsync(); });

        /// <summary>
        /// Guards the email login against overlapping runs. It is set before the awaited login call
        /// and cleared after that call or in the catch.
        /// </summary>
        private bool AuthActionInProgress = false;

        public ICommand LoginButtonCommand => new Command(async () =>
        {
            try
            {
                // A tap that arrives while a login is still awaited is logged and ignored.
                if (AuthActionInProgress)
                {
                    logger.Debug("Cannot interrupt authorization action.");
                    return;
                }

                AuthActionInProgress = true;
                var user = await _accountService.Login(TextEmail, TextPassword, false);
                AuthActionInProgress = false;

                // An email in the token payload counts as success, and an empty one is reported as
                // a failed login.
                if (!string.IsNullOrEmpty(user.AccessTokenPayload.Email))
                {
                    _notificationManager.ShowNotification(
                        LocalizationManager.Localize("LoginView_Success"),
                        string.Format(LocalizationManager.Localize("LoginView_SuccessDescription"),
                            user?.AccessTokenPayload?.Email),
                        _resourcesManager.ColorGreen.ToHex());
                }
                else
                {
                    _notificationManager.ShowNotification(
                        LocalizationManager.Localize("LoginView_Failure"),
                        LocalizationManager.Localize("LoginView_FailureDescription"),
                        _resourcesManager.ColorRed.ToHex());
                }
            }
            catch (Exception e)
            {
                // Any exception, including one thrown by the service, clears the guard so the
                // button works again, and shows the same failure notice as an empty result.
                AuthActionInProgress = false;
                _notificationManager.ShowNotification(
                    LocalizationManager.Localize("LoginView_Failure"),
                    LocalizationManager.Localize("LoginView_FailureDescription"),
                    _resourcesManager.ColorRed.ToHex());
                logger.Error(e);
            }
        });

        public ICommand GoogleButtonCommand => new Command(async () =>
        {
            try
            {
                // Builds an authorization URL that asks for a code with email scope.
                // WebAuthenticator opens it and completes when the browser reaches the redirect
                // URI, which is also passed as the callback.
                var authResult = await WebAuthenticator.AuthenticateAsync(
                    new Uri(
                        $"{_settings.GoogleAuthUrl}?client_id={_settings.GoogleClientId}&redirect_uri={_settings.GoogleRedirectUri}&response_type=code&scope=email"),
                    new Uri(_settings.GoogleRedirectUri));

                // The login state carries the same redirect URI that the request used.
                await ExternalLogin(new GoogleLoginState(_settings.GoogleRedirectUri), authResult);
            }
            catch (Exception e)
            {
                logger.Error(e);
                _notificationManager.ShowNotification(
                    LocalizationManager.Localize("LoginView_Failure"),
                    LocalizationManager.Localize("LoginView_FailureDescription"),
                    _resourcesManager.ColorRed.ToHex());
            }
        });

        public ICommand FacebookButtonCommand => new Command(async () =>
        {
            try
            {
                // Same flow as the Google command, but with the Facebook app id and both email and
                // public_profile scopes.
                var authResult = await WebAuthenticator.AuthenticateAsync(
                    new Uri(
                        $"{_settings.FacebookAuthUrl}?client_id={_settings.FacebookAppId}&redirect_uri={_settings.FacebookRedirectUri}&response_type=code&scope=email+public_profile"),
                    new Uri(_settings.FacebookRedirectUri));

                await ExternalLogin(new FacebookLoginState(_settings.FacebookRedirectUri), authResult);
            }
            catch (Exception e)
            {
                logger.Error(e);
                _notificationManager.ShowNotification(
                    LocalizationManager.Localize("LoginView_Failure"),
                    LocalizationManager.Localize("LoginView_FailureDescription"),
                    _resourcesManager.ColorRed.ToHex());
            }
        });

        public ICommand AppleButtonCommand => new Command(async () => { });

        public ICommand RegisterButtonCommand => new Command(async () =>
        {
            // Register and forgot-password each open their own view model, and both of those
            // derive from PopupViewModel.
            await NavigateToViewModelAsync<RegisterViewModel>();
        });

        public ICommand ForgotPasswordButtonCommand => new Command(async () =>
        {
            await NavigateToViewModelAsync<ForgotPasswordViewModel>();
        });

        private bool _isLandscape;
        public bool IsLandscape
        {
            get => _isLandscape;
            set => Set(ref _isLandscape, value);
        }

        public LoginViewModel(IEventAggregator _eventAggregator, Settings.Settings settings, AccountService accountService, PopupService popupService, ResourcesManager resourcesManager, INotificationManager notificationManager) : base(_eventAggregator, LocalizationManager.Localize("LoginView"))
        {
            _settings = settings;
            _accountService = accountService;
            _popupService = popupService;
            _resourcesManager = resourcesManager;
            _notificationManager = notificationManager;

            // Read once here, then kept current by the orientation-change handler registered
            // below.
            IsLandscape = JallaTroForms.ScreenOrientation.IsLandscape();
            JallaTroForms.ScreenOrientationChange += (s, e) =>
            {
                IsLandscape = JallaTroForms.ScreenOrientation.IsLandscape();
            };
        }

        /// <summary>
        /// Only a message that carries a user triggers navigation; a null user leaves the screen
        /// where it is.
        /// </summary>
        public async void Handle(LoggedInStatusChangeData msg)
        {
	        if(msg.User != null)
            {
	            if (Parameter is not null)
		            await NavigateToViewModelAsync(Parameter.RedirectPageType, Parameter.RedirectPageParameter);
	            else
		            await GoBackToRootAsync();
            }
        }

        /// <summary>
        /// Exchanges the authorization code from the browser result for a user through
        /// AccountService. A null result, or one without a 'code' property, throws, and the calling
        /// command catches this and reports a failure. A null user from the service gives a failure
        /// notice instead, and a user without an email gets a success text that shows no name.
        /// </summary>
        private async Task ExternalLogin(Account.State state, WebAuthenticatorResult result)
        {
            if (result is null) throw new Exception("Result null");

            if (result.Properties.TryGetValue("code", out var code))
            {
                var user = await _accountService.ExternalLogin(state, code);

                if (user is not null)
                {
                    var infoText = string.IsNullOrWhiteSpace(user.AccessTokenPayload.Email)
                        ? LocalizationManager.Localize("LoginView_SuccessDescription_NoName")
                        : string.Format(LocalizationManager.Localize("LoginView_SuccessDescription"),
                            user.AccessTokenPayload.Email);

                    _notificationManager.ShowNotification(
                        LocalizationManager.Localize("LoginView_Success"),
                        infoText,
                        _resourcesManager.ColorGreen.ToHex());
                }
                else
                {
                    _notificationManager.ShowNotification(
                        LocalizationManager.Localize("LoginView_Failure"),
                        LocalizationManager.Localize("LoginView_FailureDescription"),
                        _resourcesManager.ColorRed.ToHex());
                }
            }
            else
            {
                throw new Exception("No auth code found.");
            }
        }
    }
}
