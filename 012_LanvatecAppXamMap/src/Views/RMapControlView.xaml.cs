/*
 * Image button whose picture follows the app theme, with the light and dark images held in
 * bindable properties. Whenever either image property changes, Source is bound again through
 * SetOnAppTheme, so the image for the current theme is shown.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lanvatec.AppXam.Map.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RMapControlView : ImageButton
    {
        /// <summary>
        /// The default value is one FileImageSource object that every instance shares until its own
        /// image is set.
        /// </summary>
        public static readonly BindableProperty ImageLightProperty = BindableProperty.Create("ImageLight", typeof(ImageSource), typeof(RMapControlView), new FileImageSource(), propertyChanged: null);
        public static readonly BindableProperty ImageDarkProperty = BindableProperty.Create("ImageDark", typeof(ImageSource), typeof(RMapControlView), new FileImageSource(), propertyChanged: null);

        public ImageSource ImageLight
        {
            get => (ImageSource)GetValue(ImageLightProperty);
            set => SetValue(ImageLightProperty, value);
        }
        public ImageSource ImageDark
        {
            get => (ImageSource)GetValue(ImageDarkProperty);
            set => SetValue(ImageDarkProperty, value);
        }

        public RMapControlView()
        {
            InitializeComponent();
            // Each instance gets a new GUID as StyleId, which gives every button a distinct key.
            StyleId = System.Guid.NewGuid().ToString();
        }

        private void RefreshImageBinding()
        {
            this.SetOnAppTheme(SourceProperty, ImageLight, ImageDark);
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if("ImageLight".Equals(propertyName) || "ImageDark".Equals(propertyName))
            {
                RefreshImageBinding();
            }
        }
    }
}
