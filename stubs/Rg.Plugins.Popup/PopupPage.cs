// Stand-in for Rg.Plugins.Popup PopupPage: a page shown above the navigation stack by PopupNavigation.
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
        public IPopupAnimation Animation { get; set; }

        /// <summary>A tap outside the content: the page closes when OnBackgroundClicked returns true.</summary>
        public async void SendBackgroundClick()
        {
            if (OnBackgroundClicked())
                await PopupNavigation.Instance.RemovePageAsync(this);
        }

        protected virtual bool OnBackgroundClicked() => true;
    }
}
