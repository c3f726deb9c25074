/*
 * A reusable Xamarin.Forms view that shows an image with a caption, exposing caption text, caption
 * color, image source and image rotation as bindable properties that default to two-way binding.
 * Whenever the Caption property changes, the view rewrites it in lower case.
 */
using System.ComponentModel;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Item {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemImageCaption : ContentView {
        /// <summary>
        /// Because the default binding mode is two-way, the lower-cased caption set by the handler
        /// below flows back to a bound source.
        /// </summary>
        public static readonly BindableProperty CaptionProperty = BindableProperty.Create(nameof(Caption), typeof(string), typeof(ItemImageCaption), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty CaptionColorProperty = BindableProperty.Create(nameof(CaptionColor), typeof(Color), typeof(ItemImageCaption), defaultValue: Color.Gray, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ImageProperty = BindableProperty.Create(nameof(Image), typeof(ImageSource), typeof(ItemImageCaption), defaultValue: new FileImageSource(), defaultBindingMode: BindingMode.TwoWay);
        public static readonly BindableProperty ImageRotationProperty = BindableProperty.Create(nameof(ImageRotation), typeof(double), typeof(ItemImageCaption), defaultValue: 0.0, defaultBindingMode: BindingMode.TwoWay);

        public string Caption { get => (string)GetValue(CaptionProperty); set => SetValue(CaptionProperty, value); }
        public Color CaptionColor { get => (Color)GetValue(CaptionColorProperty); set => SetValue(CaptionColorProperty, value); }

        public ImageSource Image { get => (ImageSource)GetValue(ImageProperty); set => SetValue(ImageProperty, value); }
        public double ImageRotation { get => (double)GetValue(ImageRotationProperty); set => SetValue(ImageRotationProperty, value); }

        public ItemImageCaption() {
            InitializeComponent();
            // Listening to its own PropertyChanged lets the caption rule run after every change,
            // whether it comes from code or from a binding.
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e) {
            if(e.PropertyName.Equals(nameof(Caption)) && Caption != null) {
                string newValue = Caption.ToLower();
                // "Red Shoe" becomes "red shoe". Setting it raises PropertyChanged again, but this
                // check then finds no difference, so the handler stops after one extra pass.
                // ToLower uses the current culture.
                if (!Caption.Equals(newValue))
                    Caption = newValue;
            }
        }
    }
}
