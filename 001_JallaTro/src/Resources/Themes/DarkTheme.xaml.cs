using Xamarin.Forms;

namespace JallaTro.Resources.Themes
{
    // Palette merged into BaseTheme by ResourcesManager when the dark theme is active.
    public partial class DarkTheme : ResourceDictionary
    {
        public DarkTheme()
        {
            InitializeComponent();
        }
    }
}
