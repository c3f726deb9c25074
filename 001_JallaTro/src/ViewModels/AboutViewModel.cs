/*
 * Backs the about screen by exposing the app version from the injected settings and commands that
 * open configured URLs. The colophon and company links go to the system browser, while the terms,
 * privacy and accessibility pages open in an in-app web view reached through the shell. Those page
 * URLs are built from the settings base URL and a localized path segment, with a theme prefix
 * added for terms and privacy. On activation it publishes two messages on a background thread, one
 * carrying its own type.
 */
using System;
using System.Windows.Input;
using Caliburn.Micro;
using JallaTro;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using JallaTro.Settings;
using JallaTro.ViewModels.Other;
using Lanvatec.AppXam.Pages;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace JallaTro.ViewModels
{
    public class AboutViewModel : RScreen
    {
        private readonly Settings.Settings _settings;

        public string Version => _settings.AppVersion;

        /// <summary>
        /// Yields "dark_" only when the user theme is Dark and an empty string otherwise, so the
        /// terms and privacy URLs differ only by this prefix.
        /// </summary>
        private string Theme
        {
            get
            {
                switch (Application.Current.UserAppTheme)
                {
                    case OSAppTheme.Dark: return "dark_";
                    default: return string.Empty;
                }
            }
        }

        /// <summary>
        /// Each read of these properties builds a new Command, and the Uri constructor throws if
        /// the configured URL is not a valid absolute URI.
        /// </summary>
        public ICommand KolofonButtonClicked => new Command(async () =>
        {
            await Browser.OpenAsync(new Uri(_settings.KolofonUrl));
        }
        );

        public ICommand LinkClicked => new Command(async () =>
            {
                await Browser.OpenAsync(new Uri(_settings.LanvatecUrl));
            }
        );

        public ICommand OpenTerms => new Command(() =>
            {
                OpenWebView(
                    LocalizationManager.Localize("TermsOfService"),
                    $"{_settings.LegalInfoUrl}/{Theme}{LocalizationManager.Localize("Link_TermsOfService")}");
            }
        );

        public ICommand OpenPrivacy => new Command(() =>
            {
                OpenWebView(
                    LocalizationManager.Localize("PrivacyPolicy"),
                    $"{_settings.LegalInfoUrl}/{Theme}{LocalizationManager.Localize("Link_PrivacyPolicy")}");
            }
        );

        /// <summary>
        /// Unlike terms and privacy, this URL has no theme prefix.
        /// </summary>
        public ICommand OpenAccessibility => new Command(() =>
            {
                OpenWebView(
                    LocalizationManager.Localize("AccessiblityStatement"),
                    $"{_settings.LegalInfoUrl}/{LocalizationManager.Localize("Link_AccessiblityStatement")}");
            }
        );

        public AboutViewModel(
                IEventAggregator _eventAggregator,
                Settings.Settings settings)
               : base(_eventAggregator, LocalizationManager.Localize("AboutView"))
        {
            _settings = settings;
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            _eventAggregator.PublishOnBackgroundThread(new MessageActivateMapButton());
            _eventAggregator.PublishOnBackgroundThread(new MessageSideMenuFocusChange(GetType()));
        }

        /// <summary>
        /// The interpolated string converts implicitly to a URL-based WebViewSource. The shell is
        /// resolved from the container on each call.
        /// </summary>
        private async void OpenWebView(string title, WebViewSource src)
        {
            await IoC.Get<ShellViewModel>().NavigateToViewModelAsync<WebViewModel>(new WebViewModelInfo
            {
                DisplayName = title,
                Source = src
            }, true);
        }
    }
}
