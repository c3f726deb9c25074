/*
 * Event handlers show one of two XAML-declared showcase overlays with a rectangular shape, placing
 * the notice at the top for one overlay and at the bottom for the other.
 */
using System;
using JallaTro.Localization;
using Lanvatec.AppXam.Controls.Data.ShowCaseView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DebugView : ContentView
    {
        public DebugView()
        {
            // Builds the XAML and assigns the named overlay fields that both handlers call.
            InitializeComponent();
        }

        private void ShowOverlayTop(object sender, EventArgs e)
        {
            ShowCaseOverlayTop.Show(new ShowCaseViewOptions
            {
                Shape = ShapeType.Rectangle,
                NoticeVerticalPosition = VerticalPosition.Top,
            });
        }

        private void ShowOverlayBottom(object sender, EventArgs e)
        {
            // Same options as the top handler except for the notice position.
            ShowCaseOverlayBottom.Show(new ShowCaseViewOptions
            {
                Shape = ShapeType.Rectangle,
                NoticeVerticalPosition = VerticalPosition.Bottom,
            });
        }
    }
}
