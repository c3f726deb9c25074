/*
 * Loads this theme's XAML resources, then adds a code-built dashboard item template.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Resources.Themes
{
    public partial class BaseTheme : ResourceDictionary
    {
        public BaseTheme()
        {
            InitializeComponent();
            // Set after loading, so it replaces any XAML entry with this key.
            this["DashboardItemTemplate"] = CreateItemTileTemplate();
        }
    }
}
