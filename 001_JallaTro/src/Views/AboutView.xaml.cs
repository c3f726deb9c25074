/*
 * Keeps the about screen's content inside the device safe area. The headers, content containers
 * and read-more button get a 15-unit side inset plus the safe-area left or right inset. The footer
 * takes the safe-area sides and bottom.
 */
using Xamarin.Forms;

namespace JallaTro.Views
{
    public partial class AboutView
    {
        private Label AboutHeader;
        private StackLayout AboutContainer;
        private Label TrafficMapSourcesHeader;
        private StackLayout TrafficMapSourcesContainer;
        private Label PPHeader;
        private StackLayout PPContainer;
        private Button ReadMoreButton;
        private StackLayout Footer;

        public AboutView()
        {
            InitializeComponent();
            // Runs after InitializeComponent because it writes padding onto the named elements, so
            // they must be set by then.
            RefreshSafeArea();
        }

        protected override void RefreshSafeArea()
        {
            var safeArea = _uiHelper.GetSafeArea();
            // Example: a safe-area left of 44 and right of 0 gives padding 59, 10, 15, 10; top and
            // bottom stay 10 whatever the insets are.
            var padding = new Thickness(15 + safeArea.Left, 10, 15 + safeArea.Right, 10);
            AboutHeader.Padding = TrafficMapSourcesHeader.Padding = PPHeader.Padding = padding;
            AboutContainer.Padding = TrafficMapSourcesContainer.Padding = PPContainer.Padding = padding;
            ReadMoreButton.Margin = padding;
            Footer.Padding = new Thickness(safeArea.Left, 0, safeArea.Right, safeArea.Bottom);
        }
    }
}
