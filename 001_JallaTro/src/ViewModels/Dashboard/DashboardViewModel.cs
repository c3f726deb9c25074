/*
 * Drives the dashboard screen. It loads grouped content items, keeps a header and a logged-in flag
 * in step with the current user, and reloads when the culture or the app theme changes. Login
 * status comes from LoggedInStatusChangeData messages, or from the UserData held in IoC when a
 * message carries no user. The ThemeChanged handler is attached on initialize and on activate and
 * removed on deactivate. The attached view is stored so that a culture change can refresh its
 * layout.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro.Account.Publishing;
using JallaTro.Data;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Settings.Publishing;
using JallaTro.ViewModels.Content;
using JallaTro.ViewModels.Login;
using JallaTro.Views.Dashboard;
using JallaTro.Views.Login;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Dashboard
{
    public class DashboardViewModel : RScreenGroupList<ContentViewModel>, IHandle<LoggedInStatusChangeData>,
        IHandle<CultureInfoChanged>
    {
        private readonly ResourcesManager _resourcesManager;

        /// <summary>
        /// A new Command is built on each read of this property, and the tapped item's own
        /// ViewModel is the navigation target.
        /// </summary>
        public ICommand ItemTapCommand => new Command<ContentViewModel>(async (e) =>
        {
            await NavigateToViewModelAsync(e.ViewModel);
        });

        public ICommand LoginTapCommand => new Command(async () =>
        {
            // Returns early when the login page is already on top of the navigation stack, so
            // repeated taps do not push a second copy of it.
            if (IoC.Get<NavigationPage>().Navigation.NavigationStack.Last() is LoginView)
                return;

            await NavigateToViewModelAsync<LoginViewModel>();
        });

        /// <summary>
        /// Hides the dashboard through the shared wrapper view model instead of popping a page.
        /// </summary>
        public ICommand Back => new Command(async () => { await IoC.Get<ZemljevidWrapperViewModel>().SetDashboardVisibility(false); });

        private string _header = LocalizationManager.Localize("Welcome");
        public string Header
        {
            get => _header;
            set => Set(ref _header, value);
        }

        private string _loginButtonText = LocalizationManager.Localize("LoginView_Login");
        public string LoginButtonText
        {
            get => _loginButtonText;
            set => Set(ref _loginButtonText, value);
        }

        private bool _isLoggedIn;
        public bool IsLoggedIn
        {
            get => _isLoggedIn;
            set => Set(ref _isLoggedIn, value);
        }

        private float _dashboardItemSize;
        public float DashboardItemSize
        {
            get => _dashboardItemSize;
            set => Set(ref _dashboardItemSize, value);
        }

        private float _dashboardItemImageSize;
        public float DashboardItemImageSize
        {
            get => _dashboardItemImageSize;
            set => Set(ref _dashboardItemImageSize, value);
        }

        public ICommand NavigateDebug
        {
            get => _navigateDebug;
            set => Set(ref _navigateDebug, value);
        }

        private ICommand _navigateDebug;
        private object _view;

        public DashboardViewModel(IEventAggregator eventAggregator, ResourcesManager resourcesManager) : base(
            eventAggregator)
        {
            _resourcesManager = resourcesManager;
        }

        protected override IEnumerable<IEnumerable<ContentViewModel>> GetItems()
        {
            return Init.HomeViewModelList();
        }

        protected override void OnInitialize()
        {
            base.OnActivate();
            UpdateLoginStatusHeader();

            // Removing the handler before adding it keeps this pair from stacking subscriptions,
            // because OnActivate repeats the same pair and a C# event accepts the same handler
            // more than once.
            _resourcesManager.ThemeChanged -= OnThemeChanged;
            _resourcesManager.ThemeChanged += OnThemeChanged;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            _resourcesManager.ThemeChanged -= OnThemeChanged;
            _resourcesManager.ThemeChanged += OnThemeChanged;
        }

        protected override void OnDeactivate(bool close)
        {
            base.OnDeactivate(close);

            // Unsubscribes on every deactivation; the handler is attached again in
            // OnActivate.
            _resourcesManager.ThemeChanged -= OnThemeChanged;
        }

        protected override void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);

            // Stored so that Handle(CultureInfoChanged) can refresh whichever layout is attached.
            _view = view;
        }

        public void Handle(LoggedInStatusChangeData msg)
        {
            UpdateLoginStatusHeader(msg.User);
        }

        /// <summary>
        /// This is async void, so the publisher of the message does not wait for the item refresh
        /// at the end to finish.
        /// </summary>
        public async void Handle(CultureInfoChanged msg)
        {
            // Only Landscape and Portrait views are refreshed; a view of any other type is left as
            // it is.
            if (_view is Landscape l)
                l.Refresh();
            else if (_view is Portrait p)
                p.Refresh();

            // Passes the same message on to the wrapper view model so that it updates too.
            IoC.Get<ZemljevidWrapperViewModel>().Handle(msg);
			
            UpdateLoginStatusHeader();
            
            await RefreshItems();
        }

        private async void OnThemeChanged(object sender, OSAppTheme theme)
        {
            await RefreshItems();
        }

        /// <summary>
        /// A null argument falls back to the stored UserData user, so a message without a user
        /// re-reads the stored state instead of forcing the logged-out branch. A user that is null
        /// or anonymous counts as logged out.
        /// </summary>
        private void UpdateLoginStatusHeader(User user = null)
        {
            if (user == null)
                user = IoC.Get<UserData>().User;

            if (user is not null && !user.IsAnon)
            {
                IsLoggedIn = true;
                // When the token has no email, the header shows a generic logged-in text instead.
                if (string.IsNullOrWhiteSpace(user.AccessTokenPayload.Email))
                {
                    Header = LocalizationManager.Localize("LoggedIn");
                    return;
                }

                var email = user.AccessTokenPayload.Email;
                // Only the text before the first '@' is shown. With '@' at index 4 the header is
                // the first four characters, and an email without '@' is shown whole.
                var at = email.IndexOf('@');
                if (at != -1)
                    email = email.Substring(0, at);
                Header = email;
            }
            else
            {
                IsLoggedIn = false;
                Header = LocalizationManager.Localize("Welcome");
                // The login button text is reset only on the logged-out path.
                LoginButtonText = LocalizationManager.Localize("LoginView_Login");
            }
        }
    }
}
