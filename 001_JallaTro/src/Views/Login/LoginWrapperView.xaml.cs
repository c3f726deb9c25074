/*
 * Login screen wrapper for Xamarin.Forms. It exposes a title and three view slots, Header, Body
 * and Footer, as bindable properties, and Body is the XAML content property. When a slot changes,
 * OnPropertyChanged places the new view into the matching container defined in XAML. Padding
 * follows the safe area on the left, top and right.
 */
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using JallaTro.Views.Other;

namespace JallaTro.Views.Login
{
    [ContentProperty(nameof(Body))]
	public partial class LoginWrapperView : SafeAreaContentView
	{
		public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(LoginWrapperView));
		public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(View), typeof(LoginWrapperView));
		public static readonly BindableProperty BodyProperty = BindableProperty.Create(nameof(Body), typeof(View), typeof(LoginWrapperView));
		public static readonly BindableProperty FooterProperty = BindableProperty.Create(nameof(Footer), typeof(View), typeof(LoginWrapperView));

		public string Title
        {
			get => (string)GetValue(TitleProperty);
			set => SetValue(TitleProperty, value);
        }

		public View Header
		{
			get => (View)GetValue(HeaderProperty);
			set => SetValue(HeaderProperty, value);
		}

		public View Body
		{
			get => (View)GetValue(BodyProperty);
			set => SetValue(BodyProperty, value);
		}

		public View Footer
		{
			get => (View)GetValue(FooterProperty);
			set => SetValue(FooterProperty, value);
		}

		public LoginWrapperView()
        {
			InitializeComponent();
			RefreshSafeArea();
		}

		protected override void RefreshSafeArea()
		{
			var safeArea = _uiHelper.GetSafeArea();
			// The bottom inset is set to zero, so content is not padded up from the bottom
			// safe-area edge.
			Padding = new Thickness(safeArea.Left, safeArea.Top, safeArea.Right, 0);
		}

		protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			base.OnPropertyChanged(propertyName);

			// Title has no branch here, so setting it places nothing into a container. Each of the
			// three slots goes only to its own container.
			if (nameof(Header).Equals(propertyName))
				HeaderContainer.Content = Header;
			else if (nameof(Body).Equals(propertyName))
				BodyContainer.Content = Body;
			else if (nameof(Footer).Equals(propertyName))
				FooterContainer.Content = Footer;
		}
	}
}
