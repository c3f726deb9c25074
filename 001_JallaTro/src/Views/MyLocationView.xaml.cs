/*
 * Pads the container grid so content clears the device's horizontal safe-area insets.
 */
using JallaTro.Views.Other;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyLocationView : SafeAreaContentView
	{
		public MyLocationView ()
		{
			InitializeComponent ();
            // Runs after InitializeComponent, which creates ContainerGrid.
            RefreshSafeArea();
		}

        protected override void RefreshSafeArea()
        {
            var safearea = _uiHelper.GetSafeArea();
            // A left inset of 44 gives left padding 59; top and bottom ignore insets.
            ContainerGrid.Padding = new Thickness(safearea.Left + 15, 15, safearea.Right + 15, 15);
        }
    }
}
