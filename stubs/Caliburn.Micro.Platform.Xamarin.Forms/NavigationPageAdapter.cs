// Stands in for Caliburn.Micro.Xamarin.Forms 3.x (no registry serves it): view model navigation over a NavigationPage.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms {
    public interface INavigationService {
        Task GoBackAsync(bool animated = true);
        Task GoBackToRootAsync(bool animated = true);
        Task NavigateToViewAsync(Type viewType, object parameter = null, bool animated = true);
        Task NavigateToViewAsync<T>(object parameter = null, bool animated = true);
        Task NavigateToViewModelAsync(Type viewModelType, object parameter = null, bool animated = true);
        Task NavigateToViewModelAsync<T>(object parameter = null, bool animated = true);
    }

    // The page on top has its view model activated; a page covered or popped has it deactivated.
    public class NavigationPageAdapter : INavigationService {
        readonly NavigationPage navigationPage;

        public NavigationPageAdapter(NavigationPage navigationPage) {
            this.navigationPage = navigationPage;
            navigationPage.Pushed += (s, e) => {
                var stack = navigationPage.Navigation.NavigationStack;
                if (stack.Count > 1) {
                    (stack[stack.Count - 2].BindingContext as IDeactivate)?.Deactivate(false);
                }
                (e.Page.BindingContext as IActivate)?.Activate();
            };
            navigationPage.Popped += (s, e) => {
                (e.Page.BindingContext as IDeactivate)?.Deactivate(true);
                (navigationPage.CurrentPage?.BindingContext as IActivate)?.Activate();
            };
            navigationPage.PoppedToRoot += (s, e) => {
                foreach (var page in ((PoppedToRootEventArgs)e).PoppedPages) {
                    (page.BindingContext as IDeactivate)?.Deactivate(true);
                }
                (navigationPage.CurrentPage?.BindingContext as IActivate)?.Activate();
            };
        }

        public Task GoBackAsync(bool animated = true) => navigationPage.PopAsync(animated);

        public Task GoBackToRootAsync(bool animated = true) => navigationPage.PopToRootAsync(animated);

        public Task NavigateToViewAsync(Type viewType, object parameter = null, bool animated = true) {
            var view = (Element)Activator.CreateInstance(viewType);
            var name = viewType.FullName.Replace(".Views.", ".ViewModels.") + "Model";
            var viewModelType = ViewLocator.FindType(viewType.Assembly, name);
            return PushAsync(view, viewModelType == null ? null : IoC.GetInstance(viewModelType, null), parameter, animated);
        }

        public Task NavigateToViewAsync<T>(object parameter = null, bool animated = true) => NavigateToViewAsync(typeof(T), parameter, animated);

        public Task NavigateToViewModelAsync(Type viewModelType, object parameter = null, bool animated = true) {
            var view = ViewLocator.LocateForModelType(viewModelType, null, null);
            return PushAsync(view, IoC.GetInstance(viewModelType, null), parameter, animated);
        }

        public Task NavigateToViewModelAsync<T>(object parameter = null, bool animated = true) => NavigateToViewModelAsync(typeof(T), parameter, animated);

        Task PushAsync(Element view, object viewModel, object parameter, bool animated) {
            if (viewModel != null) {
                InjectParameter(viewModel, parameter);
                ViewModelBinder.Bind(viewModel, view, null);
            }
            var page = view as Page;
            if (page == null) {
                page = new ContentPage { Content = (global::Xamarin.Forms.View)view, BindingContext = viewModel };
                if (viewModel is IHaveDisplayName) {
                    page.SetBinding(Page.TitleProperty, nameof(IHaveDisplayName.DisplayName));
                }
            }
            return navigationPage.PushAsync(page, animated);
        }

        // Sets the view model's "Parameter" property (any case) to the navigation argument.
        static void InjectParameter(object viewModel, object parameter) {
            // Real Caliburn.Micro also takes a dictionary parameter and sets each property named
            // by a key; here a dictionary goes whole to the Parameter property, where
            // Convert.ChangeType throws if the types differ.
            var property = viewModel.GetType().GetProperties()
                .FirstOrDefault(p => p.CanWrite && string.Equals(p.Name, "Parameter", StringComparison.OrdinalIgnoreCase));
            if (property == null || parameter == null) {
                return;
            }
            property.SetValue(viewModel, property.PropertyType.IsInstanceOfType(parameter)
                ? parameter
                : Convert.ChangeType(parameter, property.PropertyType), null);
        }
    }
}
