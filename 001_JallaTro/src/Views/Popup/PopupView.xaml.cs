/*
 * A popup page that passes its appearing and disappearing events to a PopupViewModel bound as its
 * BindingContext. It closes itself on a background tap only when that view model's
 * ClosesOnBackgroundTap is set. Close removes the page from the popup navigation stack with
 * animation, on the UI thread.
 */
using System;
using Caliburn.Micro;
using JallaTro.ViewModels.Popup;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Popup
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupView : PopupPage //must extend from PopupPage
    {
        public PopupView()
        {
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            if (BindingContext is PopupViewModel viewModel)
            {
                viewModel.OnDisappearing();
            }

            base.OnDisappearing();
        }

        protected override void OnAppearing()
        {
            if (BindingContext is PopupViewModel viewModel)
            {
                viewModel.OnAppearing();
            }
            base.OnAppearing();
        }

        /// <summary>
        /// The page closes itself through Close here, and returns false so the popup library does
        /// not also remove it.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            if (BindingContext is PopupViewModel viewModel
                && viewModel.ClosesOnBackgroundTap)
            {
                Close();
            }
            return false;
        }

        public async void Close()
        {
            await Execute.OnUIThreadAsync(async () =>
            {
                await PopupNavigation.Instance.RemovePageAsync(this, true);
            });
        }
    }
}
