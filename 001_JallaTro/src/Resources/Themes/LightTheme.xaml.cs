using Xamarin.Forms;

namespace JallaTro.Resources.Themes
{
    // Palette merged into BaseTheme by ResourcesManager when the light theme is active.
    public partial class LightTheme : ResourceDictionary
    {
        public LightTheme()
        {
            InitializeComponent();
        }
    }
}
