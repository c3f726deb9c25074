/*
 * Acts as the root screen that hosts the map wrapper screen, opens the event-report SignalR
 * connection on activation and decides what each hardware back press undoes. When its view
 * attaches, it keeps that view for alerts and action sheets and then navigates to the map wrapper
 * view model. Back presses are checked in a fixed order: open popups, then a pushed navigation
 * page, then the map wrapper's layers, and last a two-press exit guard whose flag a background
 * task clears after two seconds.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Caliburn.Micro;
using JallaTro.Localization.Manager;
using JallaTro.Service;
using JallaTro.ViewModels.Popup;
using JallaTro.Views;
using Lanvatec.AppXam.Controls.Data;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.ViewModels
{
    public class ShellViewModel : RScreen, Lanvatec.AppXam.Controls.Interface.IOnBackButtonPressed
    {
        /// <summary>
        /// Used only on activation, to open the SignalR connection.
        /// </summary>
        private readonly MapEventReportService _mapEventReportService;
        private readonly PopupService _popupService;

        /// <summary>
        /// Stays null until OnViewAttached receives a ShellView; the alert and action sheet methods
        /// fall back to default results while it is null.
        /// </summary>
        public ShellView ShellView
        {
            get;
            private set;
        }

        public ShellViewModel(IEventAggregator eventAggregator, MapEventReportService mapEventReportService,
            PopupService popupService)
            : base(eventAggregator)
        {
            _mapEventReportService = mapEventReportService;
            _popupService = popupService;
        }

        /// <summary>
        /// Set by the first back press that nothing else handles and cleared about two seconds
        /// later; while it is set, the next such press returns false so the platform closes the
        /// app.
        /// </summary>
        bool doubleBackToExitPressedOnce = false;

        /// <summary>
        /// Returns true unless the route builder answers or a second press exits the app, so the
        /// platform handles back only then; each press undoes one layer, in the order below.
        /// </summary>
        public bool? OnBackButtonPressed(object sender)
        {
            try
            {
                #region Popups

                // Popups come first, and the press counts as handled even if no popup can close.
                if (_popupService.PopupStack != null && _popupService.PopupStack.Count > 0)
                {
                    // Runs asynchronously on the UI thread, so true is returned before any pop
                    // finishes; entries are walked from the last one backward, each closable popup
                    // is popped, and the walk stops at the first PopupViewModel that refuses,
                    // while other binding contexts are skipped.
                    Execute.OnUIThread(async () =>
                    {
                        foreach (var popupPage in _popupService.PopupStack.Reverse())
                        {
                            if (popupPage.BindingContext is PopupViewModel popupVM)
                            {
                                if (popupVM.ClosesOnBackButton)
                                {
                                    await _popupService.Pop();
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }
                    });
                    
                    return true;
                }
                #endregion
                
                #region NavigationPage
                
                var np = IoC.Get<NavigationPage>();

                // A count above one means a page is pushed above the root, so it is popped; a
                // count of one or a null navigation or stack falls through.
                if (np.Navigation?.NavigationStack?.Count > 1)
                {
                    Execute.OnUIThread(async () =>
                    {
                        await np.Navigation?.PopAsync();
                    });
                    return true;
                }

                #endregion

                var mbvm = IoC.Get<ZemljevidWrapperViewModel>();

                if (mbvm != null)
                {
                    // An open dashboard is hidden before the route builder is asked.
                    if (mbvm.GetDashboardVisibility())
                    {
                        mbvm.SetDashboardVisibility(false, true);
                    }
                    else
                    {
                        // Any non-null answer, true or false, is returned as is, so the route
                        // builder can pass the press to the platform; null or a missing builder
                        // falls through to the overlay checks.
                        var mapBackBtnPressed = mbvm.RouteBuilder?.OnBackButtonPressed(sender);
                        if (mapBackBtnPressed != null)
                        {
                            return mapBackBtnPressed;
                        }

                        // Only the first visible layer in this chain closes per press; for
                        // example, search results open over a map info overlay take two presses.
                        if (mbvm.GetSearchResultsVisibility())
                        {
                            mbvm.SetSearchResultsVisibility(false);
                        }
                        else if (mbvm.ReportEventOverlayOpen)
                        {
                            mbvm.SetReportEventVisibility(false);
                        }
                        else if (mbvm.IsEventNotificationShown())
                        {
                            mbvm.HideEventNotification();
                        }
                        else if (mbvm.MapBackground.MapMode == MapMode.FeatureHighlight)
                        {
                            mbvm.Back?.Execute(false);
                        }
                        else if (mbvm.IsMapInfoOverlayVisible())
                        {
                            mbvm.HideMapInfoOverlay();
                        }
                        else if (mbvm.NavigationActive)
                        {
                            // Expanded drops to anchor 1, Normal steps down one anchor (anchor 2
                            // goes to 1, then to 0) and closes the overlay from anchor 0, and
                            // Collapsed runs the close command when one is set.
                            if (mbvm.NavigationOverlayState == VerticalSlideViewState.Expanded)
                            {
                                mbvm.NavigationOverlayToAnchor(1);
                            }
                            else if (mbvm.NavigationOverlayState == VerticalSlideViewState.Normal)
                            {
                                if (mbvm.NavigationOverlayCurrentAnchor > 0)
                                {
                                    mbvm.NavigationOverlayToAnchor(mbvm.NavigationOverlayCurrentAnchor - 1);
                                }
                                else
                                {
                                    mbvm.NavigationOverlayClose();
                                }
                            }
                            else if (mbvm.NavigationOverlayState == VerticalSlideViewState.Collapsed && mbvm.NavigationCloseCommand != null)
                            {
                                mbvm.NavigationCloseCommand.Execute(null);
                            }
                        }
                        else if (doubleBackToExitPressedOnce)
                        {
                            // The platform handles this press, which closes the app.
                            return false;
                        }
                        else
                        {
                            // Arms the exit flag and shows a localized hint with an empty title.
                            this.doubleBackToExitPressedOnce = true;
                            IoC.Get<Abstract.INotificationManager>().ShowNotification("", LocalizationManager.Localize("PressBackAgainToExit"));

                            // Fire-and-forget reset, so only a second press within about two
                            // seconds reaches the exit branch.
                            System.Threading.Tasks.Task.Run(async () =>
                            {
                                await System.Threading.Tasks.Task.Delay(2000);
                                doubleBackToExitPressedOnce = false;
                            });
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and the press still ends as handled through the return
                // below.
                logger.Error(ex, $"Error in {MethodInfo.GetCurrentMethod().Name}");
            }
            // Reached after a layer closes, when nothing applies or when no map wrapper is
            // resolved; in each case the platform does not handle the press.
            return true;
        }

        /// <summary>
        /// Reads the value from the map wrapper view model resolved from the container.
        /// </summary>
        public double GetInterfaceAvailableHeightFromBottom()
        {
            var mbvm = IoC.Get<ZemljevidWrapperViewModel>();
            return mbvm.InterfaceAvailableHeightFromBottom;
        }

        /// <summary>
        /// Base activation runs first; the method returns to its caller at the SignalR await, so
        /// activation does not wait for the connection.
        /// </summary>
        protected override async void OnActivate()
        {
            base.OnActivate();
            await _mapEventReportService.ConnectSignalR();
        }

        /// <summary>
        /// The view is stored before navigation, so alerts can be shown once the map wrapper is
        /// active; navigation errors are logged, not rethrown.
        /// </summary>
        protected override async void OnViewAttached(object view, object context)
        {
            base.OnViewAttached(view, context);

            if (view is ShellView sv)
            {
                ShellView = sv;
            }

            try
            {
                await NavigateToViewModelAsync<ZemljevidWrapperViewModel>();                
            }
            catch(Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Does nothing when no ShellView is attached.
        /// </summary>
        public async Task DisplayAlert(string title, string message, string cancel)
        {
            if (ShellView != null)
            {
                await ShellView.DisplayAlert(title, message, cancel);
            }
        }

        /// <summary>
        /// Without an attached view it returns false, the same result as choosing cancel.
        /// </summary>
        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            if (ShellView != null)
            {
                return await ShellView.DisplayAlert(title, message, accept, cancel);
            }
            return false;
        }

        /// <summary>
        /// Without an attached view it completes with an empty string instead of a button text.
        /// </summary>
        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            if (ShellView != null)
            {
                return ShellView.DisplayActionSheet(title, cancel, destruction, buttons);
            }

            return Task.FromResult(string.Empty);
        }
    }
}
