/*
 * Builds popup views bound to a popup view model: the model is activated first, and its close
 * request deactivates it and closes the view. One method wraps a given model; the other resolves a
 * model through IoC and shows a new instance of T.
 */
using System;
using Caliburn.Micro;
using JallaTro.ViewModels.Popup;

namespace JallaTro.Views.Popup
{
    public class PopupViewFactory
    {
        public static PopupView GetNew(PopupViewModel content)
        {
            ((IActivate)content)?.Activate();

            PopupView popup = new PopupView() { BindingContext = content };

            content.CloseRequest += (s, e) =>
            {
                ((IDeactivate)content)?.Deactivate(true);

                popup.Close();
            };

            return popup;
        }


        public static PopupView GetGenericPopup<T>() where T : class
        {
            var vm = IoC.Get<PopupViewModel>();

            ((IActivate)vm)?.Activate();

            // If the new T is not a Xamarin.Forms View, null is returned, although the model was
            // already activated.
            if (Activator.CreateInstance(typeof(T)) is Xamarin.Forms.View content)
            {
                var popup = new PopupView() { Content = content, BindingContext = vm };

                vm.CloseRequest += (s, e) =>
                {
                    ((IDeactivate)vm)?.Deactivate(true);

                    popup.Close();
                };

                return popup;
            }

            return null;
        }
    }
}
