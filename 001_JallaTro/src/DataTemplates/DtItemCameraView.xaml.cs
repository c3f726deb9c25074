/*
 * Every 30 seconds, asks the bound camera view model to refresh, but only while the parent's
 * binding context is an active Caliburn screen. The timer pauses when the view loses its parent
 * and resumes when it gets one. Refresh tints the image container yellow for favourites.
 */
using System;
using System.Threading;
using Caliburn.Micro;
using JallaTro.Abstract;
using JallaTro.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JallaTro.DataTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DtItemCameraView : IReactFavouriteStatusChange
    {
        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private readonly ResourcesManager _resourcesManager;

        private readonly Timer refreshTimer;

        public DtItemCameraView()
        {
            // The state is this view, so RefreshImage gets it as sender; the first tick comes
            // 30000 ms after construction.
            refreshTimer = new Timer(RefreshImage, this, 30000, 30000);

            InitializeComponent();

            _resourcesManager = IoC.Get<ResourcesManager>();
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            // A null parent means detached, so both due time and period become Infinite, stopping
            // ticks until reattached.
            if (Parent == null)
                refreshTimer.Change(Timeout.Infinite, Timeout.Infinite);
            else
                refreshTimer.Change(30000, 30000);
        }

        public bool Refresh(bool isFavourite)
        {
            ImageContainer.BackgroundColor = isFavourite ? _resourcesManager.ColorYellow : Color.Transparent;
            return true;
        }

        private void RefreshImage(object? sender)
        {
            try
            {
                if (sender is Element element)
                {
                    var parentView = element.Parent?.BindingContext;
                    if (parentView is IActivate activator && activator.IsActive)
                        if (BindingContext is INotifyPropertyChangedEx cameraViewModel)
                            cameraViewModel.Refresh();
                }

            }
            catch (Exception e)
            {
                // Logged, not rethrown, because this runs on a timer thread.
                logger.Error(e);
            }
        }
    }
}
