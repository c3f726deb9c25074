using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Localization.Manager;
using JallaTro.ViewModels;
using JallaTro.ViewModels.Popup;
using JallaTro.Views.Popup;
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;

namespace JallaTro.Service
{
    public class PopupService
    {
        private uint ActivityIndicatorTimeoutInterval => 20 * 1000; // 20 sec.
        private PopupViewModel activityIndicatorPopup;
        private CancellationTokenSource[] activityIndicatorCts;
        private readonly System.Threading.Timer activityIndicatorTimeoutTimer;

        public IReadOnlyList<PopupPage> PopupStack => Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack;

        public PopupService()
        {
            // Created with due time and period of -1 so it stays idle until
            // ShowActivityIndicatorPopup arms it; it fires at most once per arming.
            this.activityIndicatorTimeoutTimer = new System.Threading.Timer(
                (object s) =>
                {
                    if (this.activityIndicatorCts != null)
                    {
                        foreach (var cts in this.activityIndicatorCts)
                            cts.Cancel();
                    }
                    // Runs on a thread-pool thread, so the alert is marshalled to the UI thread;
                    // hiding also disarms the timer.
                    this.HideActivityIndicatorPopup();
                    Execute.OnUIThread(async () => {
                        await IoC.Get<ShellViewModel>().DisplayAlert(LocalizationManager.Localize("Warning"), LocalizationManager.Localize("TimeoutMessage"), LocalizationManager.Localize("OK"));
                        return;
                    });
                    return;
                }, null, -1, -1);
        }

        public async Task<PopupViewModel> ShowPopup<T>(IPopupAnimation animation = null, object parameter = null) where T : class
        {
            // A T that is not a PopupViewModel yields null and no popup is shown.
            var popupViewModel = IoC.Get<T>() as PopupViewModel;
            if (popupViewModel != null)
            {
                if (parameter != null)
                    popupViewModel.Parameter = parameter;

                PopupPage popupPage = PopupViewFactory.GetNew(popupViewModel);
                if (animation != null)
                    popupPage.Animation = animation;

                // Animation is assigned before this null check, so a null page from the factory
                // would fail there first.
                if (popupPage != null)
                {
                    await PopupNavigation.Instance.PushAsync(popupPage, true);
                }
            }
            return popupViewModel;
        }

        public async Task<PopupViewModel> ShowGenericPopup<T>(IPopupAnimation animation = null) where T : class
        {
            var popup = PopupViewFactory.GetGenericPopup<T>();
            if (popup != null)
            {
                await PopupNavigation.Instance.PushAsync(popup, true);
                if (popup.BindingContext is PopupViewModel popupViewModel)
                    return popupViewModel;
            }
            return null;
        }

        public async Task ShowActivityIndicatorPopup(params CancellationTokenSource[] cts)
        {
            // One still shown (a nested call) is closed first, as no later Hide reaches it once replaced.
            this.activityIndicatorPopup?.Close();
            this.activityIndicatorPopup = await this.ShowPopup<ActivityIndicatorViewModel>(null, LocalizationManager.Localize("PleaseWait"));
            // Stored only after the popup is pushed; an empty params call yields an empty array,
            // so the timeout cancels nothing.
            this.activityIndicatorCts = cts;
            // Period 0 makes the timeout one-shot: after 20000 ms the callback cancels the
            // sources, hides the indicator and shows the timeout alert once.
            this.activityIndicatorTimeoutTimer.Change(ActivityIndicatorTimeoutInterval, 0);
        }

        public void HideActivityIndicatorPopup()
        {
            this.activityIndicatorPopup?.Close();
            this.activityIndicatorPopup = null;
            // Disarms the pending timeout so a hidden indicator never triggers the cancel and
            // warning later.
            this.activityIndicatorTimeoutTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public async Task Pop()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }
        public async Task HideAllPopups()
        {
            await PopupNavigation.Instance.PopAllAsync(true);
        }
    }
}
