/*
 * Dashboard view that builds its XAML layout, registers HeaderLabel and LoggedInHeader with
 * AddDebugGestureRecognizer, and hands Items to ProcessNewBindingContext each time the binding
 * context changes.
 */
namespace JallaTro.Views.Dashboard {
    public partial class Landscape : global::JallaTro.Views.Dashboard.Base {
        
        public Landscape() {
            // This must run first, because the named header elements used next are only assigned
            // here.
            this.InitializeComponent();
            AddDebugGestureRecognizer(HeaderLabel);
            AddDebugGestureRecognizer(LoggedInHeader);
        }
        
        public void Refresh() {
            this.BackButton.Refresh();
        }
        
        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            this.ProcessNewBindingContext(this.Items);
        }
    }
}
