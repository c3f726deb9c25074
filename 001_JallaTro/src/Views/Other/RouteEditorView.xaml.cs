/*
 * Code-behind for a Xamarin.Forms view whose XAML markup is compiled ahead of time and loaded when
 * an instance is constructed.
 */
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace JallaTro.Views.Other
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RouteEditorView : ContentView
    {
        /// <summary>
        /// Static, so one logger is shared by every instance.
        /// </summary>
        protected static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        public RouteEditorView()
        {
            InitializeComponent();
        }

        private void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {

        }

    }
}
