/*
 * A ContentView that holds a Notice view and relays Show and Hide calls to subscribers of
 * ShowRequest and HideRequest. It does no showing or hiding itself, so the visible outcome depends
 * entirely on those handlers.
 */
using System;
using Lanvatec.AppXam.Controls.Data.ShowCaseView;
using Xamarin.Forms;

namespace Lanvatec.AppXam.Controls
{
    public class ShowCaseView : ContentView
    {
        public static readonly BindableProperty NoticeProperty =
            BindableProperty.Create("Notice", typeof(View),
                typeof(ShowCaseView), null, BindingMode.TwoWay);

        /// <summary>
        /// Backing delegates start as no-ops, so raising them with no subscribers does nothing.
        /// </summary>
        private EventHandler<ShowCaseViewOptions> _showRequest = (e, s) => { };
        private EventHandler _hideRequest = (e, s) => { };

        public View Notice
        {
            get => (View) GetValue(NoticeProperty);
            set => SetValue(NoticeProperty, value);
        }

        public event EventHandler<ShowCaseViewOptions> ShowRequest
        {
            add => _showRequest += value;
            remove => _showRequest -= value;
        }

        public event EventHandler HideRequest
        {
            add => _hideRequest += value;
            remove => _hideRequest -= value;
        }

        public void Show(ShowCaseViewOptions config)
        {
            _showRequest?.Invoke(this, config);
        }

        public void Hide()
        {
            // HideRequest carries null event args.
            _hideRequest?.Invoke(this, null);
        }
    }
}
