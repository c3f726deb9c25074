// Stands in for Caliburn.Micro.Xamarin.Forms 3.x (no registry serves it): the application root that shows the first view model.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms {
    public class FormsApplication : Application {
        protected void Initialize() {
            PlatformProvider.Current = new FormsPlatformProvider();
            if (!ViewLocator.Assemblies.Contains(GetType().Assembly)) {
                ViewLocator.Assemblies.Add(GetType().Assembly);
            }
        }

        protected void DisplayRootViewFor<TViewModel>() {
            var view = ViewLocator.LocateForModelType(typeof(TViewModel), null, null);
            var viewModel = IoC.GetInstance(typeof(TViewModel), null);
            ViewModelBinder.Bind(viewModel, view, null);
            (viewModel as IActivate)?.Activate();
            MainPage = view as Page ?? new ContentPage { Content = (global::Xamarin.Forms.View)view, BindingContext = viewModel };
        }

        protected virtual void PrepareViewFirst(NavigationPage navigationPage) { }
    }

    // Runs actions on the Xamarin.Forms main thread.
    public class FormsPlatformProvider : IPlatformProvider {
        public void BeginOnUIThread(System.Action action) => Device.BeginInvokeOnMainThread(action);

        public Task OnUIThreadAsync(System.Action action) {
            var done = new TaskCompletionSource<object>();
            System.Action run = () => {
                try {
                    action();
                    done.SetResult(null);
                } catch (Exception e) {
                    done.SetException(e);
                }
            };
            if (Device.IsInvokeRequired) {
                Device.BeginInvokeOnMainThread(run);
            } else {
                run();
            }
            return done.Task;
        }

        public void OnUIThread(System.Action action) {
            if (Device.IsInvokeRequired) {
                OnUIThreadAsync(action).GetAwaiter().GetResult();
            } else {
                action();
            }
        }
    }
}
