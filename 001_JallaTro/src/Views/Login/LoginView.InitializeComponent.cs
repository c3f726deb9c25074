using System.CodeDom.Compiler;
using JallaTro.Controls;
using JallaTro.Converters;
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;

namespace JallaTro.Views.Login {
    
    
    /// <summary>
    /// LoginView
    /// </summary>
    public partial class LoginView : ContentPage {
        
        [GeneratedCode("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            var imagePathConverter = new ImagePathConverter();
            var localizationConverter = new LocalizationConverter();
            var negateConverter = new NegateConverter();
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("ImagePathToImage", imagePathConverter);
            resources.Add("Localize", localizationConverter);
            resources.Add("Negate", negateConverter);
            NavigationPage.SetHasNavigationBar(this, false);

            var lowercaseConverter = (IValueConverter)Application.Current.Resources["Lowercase"];

            Binding Localized(string key, string stringFormat = null) {
                return new Binding(".", converter: localizationConverter, stringFormat: stringFormat, source: key);
            }

            Label CreateAppNameLabel() {
                var label = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Title, typeof(Label)),
                    FontAttributes = FontAttributes.Bold
                };
                label.SetBinding(Label.TextProperty, Localized("AppName"));
                label.SetDynamicResource(Label.TextColorProperty, "ColorSYRETECBlue");
                return label;
            }

            Label CreatePageTitleLabel() {
                var label = new Label {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                label.SetBinding(Label.TextProperty, new Binding("Title", converter: lowercaseConverter, source: this));
                label.SetDynamicResource(Label.TextColorProperty, "ColorSYRETECBlue");
                return label;
            }

            DtIconEntry CreateEmailEntry() {
                var entry = new DtIconEntry();
                entry.SetValue(DtIconEntry.DtIconProperty, DtLabelNames.DtLi_SIGN_IN);
                entry.SetValue(DtIconEntry.PlaceholderProperty, "Email");
                entry.SetBinding(DtIconEntry.TextProperty, new Binding("TextEmail", BindingMode.TwoWay));
                entry.SetValue(DtIconEntry.KeyboardProperty, Keyboard.Email);
                return entry;
            }

            DtIconEntry CreatePasswordEntry(bool emailKeyboard) {
                var entry = new DtIconEntry();
                entry.SetValue(DtIconEntry.DtIconProperty, DtLabelNames.DtLi_LOCK);
                entry.SetBinding(DtIconEntry.PlaceholderProperty, Localized("LoginView_Password"));
                entry.SetBinding(DtIconEntry.TextProperty, new Binding("TextPassword", BindingMode.TwoWay));
                if (emailKeyboard) {
                    entry.SetValue(DtIconEntry.KeyboardProperty, Keyboard.Email);
                }
                entry.SetValue(DtIconEntry.IsPasswordProperty, true);
                return entry;
            }

            Label CreateForgotPasswordLabel() {
                var label = new Label {
                    HorizontalOptions = LayoutOptions.EndAndExpand,
                    Margin = new Thickness(0, 5)
                };
                label.SetBinding(Label.TextProperty, Localized("LoginView_ForgotPassword", "{0}?"));
                label.SetDynamicResource(Label.TextColorProperty, "ColorSYRETECBlue");
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, "ForgotPasswordButtonCommand");
                label.GestureRecognizers.Add(tap);
                return label;
            }

            Button CreateLoginButton() {
                var button = new Button { HorizontalOptions = LayoutOptions.FillAndExpand };
                button.SetBinding(Button.CommandProperty, "LoginButtonCommand");
                button.SetBinding(Button.TextProperty, Localized("LoginView_Login"));
                button.SetDynamicResource(VisualElement.StyleProperty, "ButtonPrimary");
                return button;
            }

            Button CreateFacebookButton() {
                var button = new Button {
                    ImageSource = "action_fa_facebook.png",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(10)
                };
                button.SetBinding(Button.TextProperty, Localized("LoginView_Facebook"));
                button.SetBinding(Button.CommandProperty, "FacebookButtonCommand");
                button.SetBinding(VisualElement.BackgroundColorProperty, "FacebookButtonColor");
                return button;
            }

            StackLayout CreateRegisterLayout(LayoutOptions horizontalOptions) {
                var layout = new StackLayout {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = horizontalOptions
                };
                var tap = new TapGestureRecognizer();
                tap.SetBinding(TapGestureRecognizer.CommandProperty, "RegisterButtonCommand");
                layout.GestureRecognizers.Add(tap);

                var firstLabel = new Label();
                firstLabel.SetBinding(Label.TextProperty, Localized("LoginView_Register_1"));
                firstLabel.SetDynamicResource(Label.TextColorProperty, "BackgroundTextColor");
                layout.Children.Add(firstLabel);

                var secondLabel = new Label();
                secondLabel.SetBinding(Label.TextProperty, Localized("LoginView_Register_2"));
                secondLabel.SetDynamicResource(Label.TextColorProperty, "ColorSYRETECBlue");
                layout.Children.Add(secondLabel);
                return layout;
            }

            // Portrait layout
            var portraitView = new LoginWrapperView();
            portraitView.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLandscape", converter: negateConverter));
            portraitView.SetBinding(LoginWrapperView.TitleProperty, Localized("LoginView_Login"));

            var portraitHeader = new StackLayout();
            portraitHeader.Children.Add(new Image { Source = "icon", HorizontalOptions = LayoutOptions.Center });
            var portraitAppName = CreateAppNameLabel();
            portraitAppName.HorizontalOptions = LayoutOptions.Center;
            portraitHeader.Children.Add(portraitAppName);
            var portraitTitle = CreatePageTitleLabel();
            portraitTitle.HorizontalOptions = LayoutOptions.Center;
            portraitHeader.Children.Add(portraitTitle);
            portraitView.SetValue(LoginWrapperView.HeaderProperty, portraitHeader);

            portraitView.SetValue(LoginWrapperView.FooterProperty, CreateRegisterLayout(LayoutOptions.CenterAndExpand));

            var portraitBody = new StackLayout();
            portraitBody.Children.Add(CreateEmailEntry());
            portraitBody.Children.Add(CreatePasswordEntry(false));
            portraitBody.Children.Add(CreateForgotPasswordLabel());
            portraitBody.Children.Add(CreateLoginButton());

            var orLayout = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
            orLayout.Children.Add(new Separator { Margin = new Thickness(0, 15) });
            var orLabel = new Label {
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(10, 0)
            };
            orLabel.SetBinding(Label.TextProperty, Localized("LoginView_Or"));
            orLabel.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
            orLabel.SetDynamicResource(Label.TextColorProperty, "SeparatorColor");
            orLayout.Children.Add(orLabel);
            portraitBody.Children.Add(orLayout);

            var authLayout1 = new StackLayout { StyleId = "AuthLayout1" };
            authLayout1.Children.Add(CreateFacebookButton());
            portraitBody.Children.Add(authLayout1);
            portraitView.SetValue(LoginWrapperView.BodyProperty, portraitBody);

            // Landscape layout
            var landscapeView = new LoginWrapperView();
            landscapeView.SetBinding(VisualElement.IsVisibleProperty, "IsLandscape");
            landscapeView.SetBinding(LoginWrapperView.TitleProperty, Localized("LoginView_Login"));

            var landscapeHeader = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center
            };
            landscapeHeader.Children.Add(new Image { Source = "icon", HorizontalOptions = LayoutOptions.Center });
            var landscapeTitles = new StackLayout();
            landscapeTitles.Children.Add(CreateAppNameLabel());
            var landscapeTitle = CreatePageTitleLabel();
            landscapeTitle.Margin = new Thickness(0, -10, 0, 0);
            landscapeTitles.Children.Add(landscapeTitle);
            landscapeHeader.Children.Add(landscapeTitles);
            landscapeView.SetValue(LoginWrapperView.HeaderProperty, landscapeHeader);

            var landscapeBody = new Grid {
                Margin = new Thickness(0, 10, 0, 0),
                ColumnSpacing = 10
            };
            landscapeBody.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            landscapeBody.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            landscapeBody.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var landscapeForm = new StackLayout { Padding = new Thickness(5, 5, 15, 5) };
            landscapeForm.Children.Add(CreateEmailEntry());
            landscapeForm.Children.Add(CreatePasswordEntry(true));
            landscapeForm.Children.Add(CreateForgotPasswordLabel());
            landscapeForm.Children.Add(CreateLoginButton());
            landscapeBody.Children.Add(landscapeForm);

            var columnSeparator = new Separator { HorizontalOptions = LayoutOptions.End };
            columnSeparator.SetValue(Separator.OrientationProperty, SeparatorOrientation.Vertical);
            landscapeBody.Children.Add(columnSeparator);

            var authLayout2 = new StackLayout { StyleId = "AuthLayout2", Padding = new Thickness(5) };
            Grid.SetColumn(authLayout2, 1);
            authLayout2.Children.Add(CreateFacebookButton());
            authLayout2.Children.Add(CreateRegisterLayout(LayoutOptions.Center));
            landscapeBody.Children.Add(authLayout2);
            landscapeView.SetValue(LoginWrapperView.BodyProperty, landscapeBody);

            AuthLayout1 = authLayout1;
            AuthLayout2 = authLayout2;

            var rootGrid = new Grid();
            rootGrid.Children.Add(portraitView);
            rootGrid.Children.Add(landscapeView);
            Content = rootGrid;
        }
    }
}
