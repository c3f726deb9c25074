/*
 * Hosts the app's navigation stack and shows or hides shared toolbar buttons (stop, check, map) on
 * whichever page is currently on top, in response to messages from the event aggregator. The
 * constructor subscribes to the aggregator and registers this shell's NavigationPage and a
 * navigation adapter in the container, so other code resolving those types gets this shell. Each
 * Handle overload switches to the UI thread before touching toolbar items. The map button runs a
 * stored callback and then navigates back, using state kept from the last map message.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using JallaTro.EventAggregatorMessage;
using JallaTro.EventAggregatorMessage.Map;
using JallaTro.Resources;
using JallaTro.ViewModels;
using Lanvatec.AppXam.Controls.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShellView : NavigationPage, IHandleWithTask<MessageActivateMapButton>, IHandle, IHandleWithTask<JallaTro.Audio.Status>, IHandleWithTask<MessageCheck>
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly INavigationService _navigationService;
        /// <summary>
        /// The three toolbar items are built once and reused; they are added to and removed from
        /// the current page by reference, so each page holds at most one copy of each.
        /// </summary>
        private readonly ToolbarItem stop;
        private readonly ToolbarItem check;
        private readonly ToolbarItem map;
        /// <summary>
        /// Filled from each MessageActivateMapButton; activateMapOnBeforeNavigate is awaited by
        /// ActivateMap before it navigates.
        /// </summary>
        private object activateMapParameter;
        private Func<Task> activateMapOnBeforeNavigate;

        public ShellView()
        {
            InitializeComponent();

            _eventAggregator = IoC.Get<IEventAggregator>();
            _eventAggregator.Subscribe(this);

            // Any existing registration is removed first so that, once this shell registers its
            // own instances, only they remain for later IoC.Get calls.
            var container = IoC.Get<SimpleContainer>();
            if (container.HasHandler<INavigationService>())
            {
                container.UnregisterHandler<INavigationService>();
            }
            if (container.HasHandler<NavigationPage>())
            {
                container.UnregisterHandler<NavigationPage>();
            }
            container.Instance<NavigationPage>(NavigationPage);
            _navigationService = new NavigationPageAdapter(NavigationPage);
            container.Instance<INavigationService>(_navigationService);

            // The stop and check buttons only publish messages on a background thread; whatever
            // acts on them lives with the subscribers.
            stop = new ToolbarItem("Stop", "action_fa_stop_circle.png", () =>
            {
                _eventAggregator.PublishOnBackgroundThread(new JallaTro.Audio.Stop());
            }, ToolbarItemOrder.Default, 0)
            {
                AutomationId = "Player",
                Priority = 1,
                Order = ToolbarItemOrder.Primary
            };

            check = new ToolbarItem("Check", "action_fa_check_circle.png", () =>
            {
                _eventAggregator.PublishOnBackgroundThread(new MessageCheck { IsChecked = true });
            }, ToolbarItemOrder.Default, 0)
            {
                AutomationId = "Check",
                Priority = 2,
                Order = ToolbarItemOrder.Primary
            };

            map = new ToolbarItem("Map", "action_ion_map_c.png", () =>
            {
                ActivateMap();
            }, ToolbarItemOrder.Default, 0)
            {
                AutomationId = "Map",
                Priority = 2,
                Order = ToolbarItemOrder.Primary
            };

            // On Android the bar color comes from the current theme's resources, so it is set now
            // and again on every ThemeChanged.
            if (Device.RuntimePlatform == Device.Android)
            {
                var resourcesManager = IoC.Get<ResourcesManager>();
                UpdateNavigationBarColor();
                resourcesManager.ThemeChanged += (s, e) =>
                {
                    UpdateNavigationBarColor();
                };
            }
        }

        private void UpdateNavigationBarColor()
        {
            NavigationPage.BarBackgroundColor = (Color)Application.Current.Resources["AndroidNavigationBarColor"];
        }

        /// <summary>
        /// If the bound view model implements IOnBackButtonPressed, its answer decides whether the
        /// press is handled; otherwise the default back behaviour applies.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (BindingContext is IOnBackButtonPressed handler)
            {
                return handler.OnBackButtonPressed(this).Value;
            }
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Publishers may send from background threads, so toolbar changes are marshalled to the UI
        /// thread. Status values other than Stopped and Playing change nothing.
        /// </summary>
        public async Task Handle(JallaTro.Audio.Status message)
        {
            switch (message.PlayerStatus)
            {
                case JallaTro.Audio.AudioStatus.Stopped:
                    await Execute.OnUIThreadAsync(() =>
                    {
                        if (NavigationPage.CurrentPage.ToolbarItems.Any(x => x == stop))
                        {
                            NavigationPage.CurrentPage.ToolbarItems.Remove(stop);
                        }
                    });
                    break;
                case JallaTro.Audio.AudioStatus.Playing:
                    await Execute.OnUIThreadAsync(() =>
                    {
                        // Stop is never added to the root page, even while audio plays.
                        if (NavigationPage.CurrentPage != NavigationPage.RootPage && !NavigationPage.CurrentPage.ToolbarItems.Any(x => x == stop))
                        {
                            NavigationPage.CurrentPage.ToolbarItems.Add(stop);
                        }
                    });
                    break;
            }
        }

        public async Task Handle(MessageCheck message)
        {
            // A null message, or one with Visible false, removes the check button.
            if (message?.Visible ?? false)
            {
                await Execute.OnUIThreadAsync(() =>
                {
                    if (!NavigationPage.CurrentPage.ToolbarItems.Any(x => x == check))
                    {
                        NavigationPage.CurrentPage.ToolbarItems.Add(check);
                    }
                });
            }
            else
            {
                await Execute.OnUIThreadAsync(() =>
                {
                    if (NavigationPage.CurrentPage.ToolbarItems.Any(x => x == check))
                    {
                        NavigationPage.CurrentPage.ToolbarItems.Remove(check);
                    }
                });
            }
        }

        public async Task Handle(MessageActivateMapButton message)
        {
            // The parameter and callback are stored before the visibility check, so even a hide
            // message replaces what the map button will use next.
            activateMapParameter = message.Parameter;
            activateMapOnBeforeNavigate = message.OnBeforeNavigate;

            if (message?.Visible ?? false)
            {
                await Execute.OnUIThreadAsync(() =>
                {
                    if (!NavigationPage.CurrentPage.ToolbarItems.Any(x => x == map))
                    {
                        NavigationPage.CurrentPage.ToolbarItems.Add(map);
                    }
                });
            }
            else
            {
                await Execute.OnUIThreadAsync(() =>
                {
                    if (NavigationPage.CurrentPage.ToolbarItems.Any(x => x == map))
                    {
                        NavigationPage.CurrentPage.ToolbarItems.Remove(map);
                    }
                });
            }
        }

        /// <summary>
        /// Runs from the map button's tap; it is async void, so exceptions from the callback or
        /// navigation are not returned to the toolbar item.
        /// </summary>
        private async void ActivateMap()
        {
            await (activateMapOnBeforeNavigate != null ? activateMapOnBeforeNavigate() : Task.CompletedTask);

            var navigationPage = IoC.Get<NavigationPage>();
            // The dashboard is hidden before navigating, and both flags are passed as false.
            IoC.Get<ZemljevidWrapperViewModel>().SetDashboardVisibility(false, false);

            // When the top page is SettingsView, one page is popped; otherwise the whole stack
            // returns to the root page, both with animation.
            if (navigationPage.Navigation.NavigationStack.LastOrDefault().GetType() == typeof(SettingsView))
            {
                await _navigationService.GoBackAsync(true);
            }
            else
            {
                await _navigationService.GoBackToRootAsync(true);
            }
        }
    }
}
