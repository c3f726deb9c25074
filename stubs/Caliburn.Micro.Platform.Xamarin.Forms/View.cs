// Stands in for Caliburn.Micro.Xamarin.Forms 3.x (no registry serves it): View.Model / View.Context attached properties.
using Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms {
    public static class View {
        public static readonly BindableProperty ModelProperty =
            BindableProperty.CreateAttached("Model", typeof(object), typeof(View), null, propertyChanged: OnModelChanged);

        public static readonly BindableProperty ContextProperty =
            BindableProperty.CreateAttached("Context", typeof(object), typeof(View), null, propertyChanged: OnContextChanged);

        public static object GetModel(BindableObject bindable) => bindable.GetValue(ModelProperty);
        public static object GetContext(BindableObject bindable) => bindable.GetValue(ContextProperty);

        static void OnModelChanged(BindableObject target, object oldValue, object newValue) {
            if (!ReferenceEquals(oldValue, newValue)) {
                SetContent(target, newValue);
            }
        }

        static void OnContextChanged(BindableObject target, object oldValue, object newValue) {
            var model = GetModel(target);
            if (!Equals(oldValue, newValue) && model != null) {
                SetContent(target, model);
            }
        }

        // Puts the located and bound view for the model into the host's content.
        static void SetContent(BindableObject target, object model) {
            global::Xamarin.Forms.View content = null;
            if (model != null) {
                var context = GetContext(target);
                var view = ViewLocator.LocateForModel(model, target, context);
                ViewModelBinder.Bind(model, view, context);
                content = view as global::Xamarin.Forms.View;
            }
            switch (target) {
                case ContentView contentView:
                    contentView.Content = content;
                    break;
                case ContentPage contentPage:
                    contentPage.Content = content;
                    break;
            }
        }
    }
}
