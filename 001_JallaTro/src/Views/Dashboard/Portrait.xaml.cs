/*
 * Builds the portrait dashboard, registers both headers with the base debug-gesture helper, and
 * passes Items to the base class whenever the binding context changes.
 */
namespace JallaTro.Views.Dashboard {
    public partial class Portrait : global::JallaTro.Views.Dashboard.Base {

        public Portrait() {
            this.InitializeComponent();

            AddDebugGestureRecognizer(HeaderLabel);
            AddDebugGestureRecognizer(LoggedInHeader);
        }

        public void Refresh() {
            BackButton.Refresh();
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            // Runs after the base handler so Items is processed against the new context.
            ProcessNewBindingContext(Items);
        }
    }
}
