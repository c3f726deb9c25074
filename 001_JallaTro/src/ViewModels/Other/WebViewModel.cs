/*
 * Shows a web page whose source and title come from a WebViewModelInfo set as Parameter. The base
 * receives null for its title string, and setting Parameter copies the info's DisplayName onto the
 * screen.
 */
using Caliburn.Micro;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Other
{
    public class WebViewModelInfo
    {
        public string DisplayName { get; set; }
        public WebViewSource Source { get; set; }
    }

    public class WebViewModel : RScreen
    {
        #region Binds

        private WebViewModelInfo parameter;
        public WebViewModelInfo Parameter
        {
            set
            {
                Set(ref parameter, value);
                // A null Parameter is stored but leaves DisplayName as it was.
                if (value != null) DisplayName = value.DisplayName;
            }
            get => parameter;
        }

        #endregion

        public WebViewModel(
            IEventAggregator eventAggregator
        ) : base(eventAggregator, null)
        { }
    }
}
