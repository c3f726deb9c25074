// Stand-in for Rg.Plugins.Popup PopupPage: a page shown above the navigation stack by PopupNavigation.
using Rg.Plugins.Popup.Interfaces.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public IPopupAnimation Animation { get; set; }

        protected virtual bool OnBackgroundClicked() => true;
    }
}
