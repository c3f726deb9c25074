/*
 * Hosts a map event view model inside a vertical slide panel. The constructor finds and binds the
 * model's own view through Caliburn's locator, activates the model, and places that view in the
 * window body on the UI thread. The close button asks the shared wrapper view model to hide the
 * notification. The timer methods pass through to the window's hide timer, and Reopen restarts
 * that timer before sliding the panel open again.
 */
using Caliburn.Micro;
using Caliburn.Micro.Xamarin.Forms;
using JallaTro.ViewModels;
using JallaTro.ViewModels.Other;
using Lanvatec.AppXam.Controls.Data;
using Xamarin.Forms.Xaml;

namespace JallaTro.Views.Other.ZemljevidWrapperComponents
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventNotificationView : Lanvatec.AppXam.Controls.FormsVerticalSlideView
    {
        public MapEventViewModel Item { get; }

        public EventNotificationView(MapEventViewModel item)
        {
            InitializeComponent();

            Item = item;

            Window.CloseCommand = new Xamarin.Forms.Command(async () =>
            {
                IoC.Get<ZemljevidWrapperViewModel>().HideEventNotification(true, false, false);
            });

            RefreshTitle();

            // The same ViewContext from the item's parameter is used to locate and to bind, so the
            // view that is found and the binding agree.
            var view = ViewLocator.LocateForModelType(typeof(MapEventViewModel), null, item.Parameter.ViewContext) as Xamarin.Forms.View;
            ViewModelBinder.Bind(item, view, item.Parameter.ViewContext);

            (item as IActivate)?.Activate();

            Execute.OnUIThread(() =>
            {
                Window.Body = view;
            });
        }

        public void RefreshTitle()
        {
            Window.Title = Item.Parameter.Title;
        }

        public void Reopen()
        {
            // The timer is restarted before the state is set and Open runs, so a reopened panel
            // gets a full display duration.
            StartHideTimer();
            State = VerticalSlideViewState.Opened;
            Open(null);
        }

        public void StartHideTimer()
        {
            // A null item or parameter passes a duration of 0.
            Window.StartHideTimer(Item?.Parameter?.NotificationDuration ?? 0);
        }

        public void ResetHideTimer()
        {
            Window.ResetHideTimer();
        }

        public void StopHideTimer()
        {
            Window.StopHideTimer();
        }
    }
}
