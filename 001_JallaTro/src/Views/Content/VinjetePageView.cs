/*
 * Pads the view's container by 15 on every side, adding the left and right insets from
 * _uiHelper.GetSafeArea.
 */
namespace JallaTro.Views.Content {
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    public partial class VinjetePageView : JallaTro.Views.Other.SafeAreaContentView {
        
        public VinjetePageView() {
            this.InitializeComponent();
            // Runs after InitializeComponent, which builds Container in XAML pages.
            this.RefreshSafeArea();
        }
        
        protected override void RefreshSafeArea() {
            global::Xamarin.Forms.Thickness safeArea = this._uiHelper.GetSafeArea();
            // Top and bottom stay 15; a left inset of 44 gives a left padding of 59.
            this.Container.Padding = new global::Xamarin.Forms.Thickness((15 + safeArea.Left), 15, (15 + safeArea.Right), 15);
        }
    }
}
