/*
 * Shows a busy popup that back and background taps do not close, with its message taken from a
 * string Parameter.
 */
using Caliburn.Micro;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Popup
{
    public class ActivityIndicatorViewModel : PopupViewModel
    {
        public string Text { get; set; }

        public ActivityIndicatorViewModel(IEventAggregator eventAggregator) : base(eventAggregator)
        {
            ClosesOnBackButton = false;
            ClosesOnBackgroundTap = false;
        }

        protected override void OnActivate()
        {
            // Text is set before base activation, and only when Parameter is a string.
            if (Parameter is string text)
                Text = text;
            base.OnActivate();
        }
    }
}
