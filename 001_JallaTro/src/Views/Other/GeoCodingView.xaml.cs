/*
 * Loads the view's compiled layout, then insets its search list from the right by the
 * platform-reported safe area.
 */
namespace JallaTro.Views.Other {
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class GeoCodingView : SafeAreaContentView {
        
        public GeoCodingView() {
            this.InitializeComponent();
            // This must run after InitializeComponent, because SearchList is only created there.
            this.RefreshSafeArea();
        }
        
        protected override void RefreshSafeArea() {
            Xamarin.Forms.Thickness insets = Caliburn.Micro.IoC.Get<Lanvatec.AppXam.Pages.IPlatformUIElementHelper>(null).GetSafeArea();
            // Only the right inset is used, so a right inset of 44 gives a margin of (0, 0, 44,
            // 0).
            this.SearchList.Margin = new Xamarin.Forms.Thickness(0, 0, insets.Right, 0);
        }
    }
}
