#pragma warning disable 1591

using System.Reflection;
using JallaTro.Converters;
using Lanvatec.AppXam.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JallaTro.Views {
    public partial class AboutView : global::JallaTro.Views.Other.SafeAreaContentView {
        
        /// <summary>
        /// Builds the view in code; there is no XAML for it.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void InitializeComponent() {
            var localize = new LocalizationConverter();
            var resources = new ResourceDictionary();

            Binding Localized(string key) => new Binding(".", converter: localize, source: key);

            Label LocalizedLabel(string key) {
                var label = new Label();
                label.SetBinding(Label.TextProperty, Localized(key));
                return label;
            }

            Label SectionHeader(string key) {
                var label = LocalizedLabel(key);
                label.TextTransform = TextTransform.Uppercase;
                label.SetDynamicResource(Label.TextColorProperty, "TextColor3");
                return label;
            }

            StackLayout Section() {
                var section = new StackLayout();
                section.SetDynamicResource(VisualElement.BackgroundColorProperty, "SurfaceColor");
                return section;
            }

            StackLayout Bullet(string key) {
                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                row.Children.Add(new Label { Text = "\u2022" });
                row.Children.Add(LocalizedLabel(key));
                return row;
            }

            StackLayout IndentedBullet(string key) {
                var row = Bullet(key);
                row.Padding = new Thickness(10D, 0D, 0D, 0D);
                return row;
            }

            Button FooterButton(string key, string commandPath) {
                var button = new Button {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5D)
                };
                button.SetDynamicResource(VisualElement.StyleProperty, "ButtonPrimary");
                button.SetBinding(Button.TextProperty, Localized(key));
                button.SetBinding(Button.CommandProperty, commandPath);
                return button;
            }

            // Scrollable content
            var aboutHeader = SectionHeader("AboutView");

            var aboutContainer = Section();
            var firstParagraph = LocalizedLabel("AboutView_p1");
            firstParagraph.HorizontalTextAlignment = TextAlignment.Start;
            aboutContainer.Children.Add(firstParagraph);
            aboutContainer.Children.Add(LocalizedLabel("AboutView_p2"));
            aboutContainer.Children.Add(LocalizedLabel("AboutView_p3"));
            aboutContainer.Children.Add(LocalizedLabel("AboutView_p4"));
            aboutContainer.Children.Add(LocalizedLabel("AboutView_p5"));
            aboutContainer.Children.Add(LocalizedLabel("AboutView_p6"));

            var trafficMapSourcesHeader = SectionHeader("AboutView_p7");

            var trafficMapSourcesContainer = Section();
            trafficMapSourcesContainer.Children.Add(Bullet("AboutView_p7_ul1"));
            trafficMapSourcesContainer.Children.Add(Bullet("AboutView_p7_ul2"));
            trafficMapSourcesContainer.Children.Add(Bullet("AboutView_p7_ul3"));
            trafficMapSourcesContainer.Children.Add(Bullet("AboutView_p7_ul4"));
            trafficMapSourcesContainer.Children.Add(Bullet("AboutView_p7_ul5"));
            trafficMapSourcesContainer.Children.Add(Bullet("AboutView_p7_ul6"));

            var ppHeader = SectionHeader("AboutView_p8");

            var ppContainer = Section();
            ppContainer.Children.Add(LocalizedLabel("AboutView_p9"));
            ppContainer.Children.Add(IndentedBullet("AboutView_p9_ul1"));
            ppContainer.Children.Add(IndentedBullet("AboutView_p9_ul2"));
            ppContainer.Children.Add(IndentedBullet("AboutView_p9_ul3"));
            ppContainer.Children.Add(IndentedBullet("AboutView_p9_ul4"));
            ppContainer.Children.Add(IndentedBullet("AboutView_p9_ul5"));
            ppContainer.Children.Add(IndentedBullet("AboutView_p9_ul6"));
            ppContainer.Children.Add(IndentedBullet("AboutView_p9_ul7"));
            ppContainer.Children.Add(LocalizedLabel("AboutView_p10"));
            var versionLabel = new Label();
            versionLabel.SetBinding(Label.TextProperty, "Version");
            ppContainer.Children.Add(versionLabel);

            var readMoreButton = new Button();
            readMoreButton.SetBinding(Button.TextProperty, Localized("AboutView_MoreButton"));
            readMoreButton.SetBinding(Button.CommandProperty, "KolofonButtonClicked");

            var content = new StackLayout { Spacing = 0D };
            content.SetBinding(VisualElement.BackgroundColorProperty, "BackgroundColor");
            content.Children.Add(aboutHeader);
            content.Children.Add(new Separator());
            content.Children.Add(aboutContainer);
            content.Children.Add(trafficMapSourcesHeader);
            content.Children.Add(new Separator());
            content.Children.Add(trafficMapSourcesContainer);
            content.Children.Add(ppHeader);
            content.Children.Add(new Separator());
            content.Children.Add(ppContainer);
            content.Children.Add(readMoreButton);

            var scrollView = new ScrollView {
                Margin = new Thickness(0D),
                Padding = new Thickness(0D),
                Content = content
            };

            // Footer
            var footerButtons = new StackLayout {
                Margin = new Thickness(10D, 10D, 10D, 0D),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            footerButtons.Children.Add(FooterButton("TermsOfService", "OpenTerms"));
            footerButtons.Children.Add(FooterButton("PrivacyPolicy", "OpenPrivacy"));
            footerButtons.Children.Add(FooterButton("AccessiblityStatement", "OpenAccessibility"));

            var copyrightGrid = new Grid { Margin = new Thickness(10D) };
            copyrightGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            copyrightGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1D, GridUnitType.Star) });
            copyrightGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var copyrightLabel = new Label {
                Text = "\u00A9 SYRETEC d.d., RMap infrastructure, \u00A9",
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(copyrightLabel, 0);
            copyrightGrid.Children.Add(copyrightLabel);

            var linkLabel = new Label {
                Text = "www.lanvatec.example",
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(linkLabel, 1);
            linkLabel.SetDynamicResource(Label.TextColorProperty, "ColorSYRETECBlue");
            var linkTap = new TapGestureRecognizer();
            linkTap.SetBinding(TapGestureRecognizer.CommandProperty, "LinkClicked");
            linkLabel.GestureRecognizers.Add(linkTap);
            copyrightGrid.Children.Add(linkLabel);

            var footer = new StackLayout {
                Margin = new Thickness(0D),
                Spacing = 0D
            };
            footer.Children.Add(footerButtons);
            footer.Children.Add(copyrightGrid);

            var root = new StackLayout { Spacing = 0D };
            root.Children.Add(scrollView);
            root.Children.Add(new Separator { VerticalOptions = LayoutOptions.Start });
            root.Children.Add(footer);

            // Named elements
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            void Register(string name, Element element) {
                nameScope.RegisterName(name, element);
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            Register("AboutHeader", aboutHeader);
            Register("AboutContainer", aboutContainer);
            Register("TrafficMapSourcesHeader", trafficMapSourcesHeader);
            Register("TrafficMapSourcesContainer", trafficMapSourcesContainer);
            Register("PPHeader", ppHeader);
            Register("PPContainer", ppContainer);
            Register("ReadMoreButton", readMoreButton);
            Register("Footer", footer);

            AboutHeader = aboutHeader;
            AboutContainer = aboutContainer;
            TrafficMapSourcesHeader = trafficMapSourcesHeader;
            TrafficMapSourcesContainer = trafficMapSourcesContainer;
            PPHeader = ppHeader;
            PPContainer = ppContainer;
            ReadMoreButton = readMoreButton;
            Footer = footer;

            resources.Add("Localize", localize);
            Resources = resources;

            SetValue(ContentView.ContentProperty, root);
        }
    }
}

#pragma warning restore 1591
