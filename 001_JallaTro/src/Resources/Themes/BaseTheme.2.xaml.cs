using Xamarin.Forms;

namespace JallaTro.Resources.Themes
{
    public partial class BaseTheme : ResourceDictionary
    {

    }
}
