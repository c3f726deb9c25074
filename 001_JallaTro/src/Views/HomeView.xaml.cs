/*
 * Code-behind for a Xamarin.Forms view whose constructor only builds the layout declared in its
 * XAML.
 */
using Lanvatec.AppXam.Controls;
using Lanvatec.AppXam.Pages;

using Caliburn.Micro;
using Lanvatec.AppXam.Permissions;
using Xamarin.Forms;

namespace JallaTro.Views
{
    public partial class HomeView : ContentView
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
