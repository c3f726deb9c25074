/*
 * Builds the social sign-in buttons in code once a LoginViewModel becomes the page's binding
 * context. A Google button goes into both auth layouts on every platform, and an Apple button is
 * added only on iOS 13 or later. Each button's text comes from the localization manager and its
 * command from the view model.
 */
using JallaTro.Localization.Manager;
using JallaTro.ViewModels.Login;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        private StackLayout AuthLayout1, AuthLayout2;

        public LoginView() 
        {
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
 
            // Buttons are added only when the new context is a LoginViewModel; any other context
            // leaves the layouts unchanged.
            if (BindingContext is LoginViewModel vm)
            {
                AddGoogleLogin(AuthLayout1, vm);
                AddGoogleLogin(AuthLayout2, vm);

                if (Device.RuntimePlatform == "iOS" && DeviceInfo.Version.Major >= 13)
                {
                    // The Apple button is added after the Google button and also inserted at index
                    // 0, so it ends up above Google in each layout.
                    AddAppleLogin(AuthLayout1, vm);
                    AddAppleLogin(AuthLayout2, vm);
                }
            }
        }

        private void AddGoogleLogin(StackLayout container, LoginViewModel vm)
        {
            var button = new Button
            {
                Text = LocalizationManager.Localize("LoginView_Google"),
                ImageSource = "action_fa_google_plus.png",
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = vm.GoogleButtonColor,
                TextColor = Color.White,
                Padding = new Thickness(10),
                Command = vm.GoogleButtonCommand
            };

            // Index 0 puts the button before whatever the layout already holds.
            container.Children.Insert(0, button);
        }

        private void AddAppleLogin(StackLayout container, LoginViewModel vm)
        {
            // Only an explicit Dark app theme counts here; Light or Unspecified gives a black
            // button with white text and a white icon.
            bool darkTheme = Application.Current.UserAppTheme == OSAppTheme.Dark;

            var button = new Button
            {
                Text = LocalizationManager.Localize("LoginView_Apple"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10),
                ImageSource = darkTheme ? "action_fa_apple_black" : "action_fa_apple_white",
                TextColor = darkTheme ? Color.Black : Color.White,
                BackgroundColor = darkTheme ? Color.White : Color.Black,
                Command = vm.AppleButtonCommand
            };

            container.Children.Insert(0, button);
        }
    }
}
