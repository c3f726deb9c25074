// Stands in for Caliburn.Micro.Xamarin.Forms 3.x (no registry serves it): finds views by naming convention and binds them to view models.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;

namespace Caliburn.Micro.Xamarin.Forms {
    public static class ViewLocator {
        internal static readonly List<Assembly> Assemblies = new List<Assembly>();

        // …ViewModels.XViewModel → …Views.XView; with a context, XView → namespace X, class <context>
        // (…Views.X.<context> when the view model already sits in a folder X).
        public static Func<Type, BindableObject, object, Element> LocateForModelType = (modelType, displayLocation, context) => {
            var name = modelType.FullName;
            if (name.Contains("`")) {
                name = name.Substring(0, name.IndexOf('`'));
            }
            name = name.Replace(".ViewModels.", ".Views.");
            if (name.EndsWith("ViewModel")) {
                name = name.Substring(0, name.Length - "Model".Length);
            }
            if (context != null && name.EndsWith("View")) {
                var x = name.Substring(0, name.Length - "View".Length);
                var folder = x.Substring(x.LastIndexOf('.') + 1);
                name = x.EndsWith("." + folder + "." + folder) && FindType(modelType.Assembly, x + "." + context) == null
                    ? x.Substring(0, x.Length - folder.Length) + context
                    : x + "." + context;
            }
            var viewType = FindType(modelType.Assembly, name);
            return viewType == null ? new Label { Text = $"Cannot find {name}." } : (Element)Activator.CreateInstance(viewType);
        };

        // Reuses the view the model already has for this context unless it sits in another parent.
        public static Func<object, BindableObject, object, Element> LocateForModel = (model, displayLocation, context) => {
            if ((model as IViewAware)?.GetView(context) is Element view && view.Parent == null) {
                return view;
            }
            return LocateForModelType(model.GetType(), displayLocation, context);
        };

        internal static Type FindType(Assembly first, string name) {
            return new[] { first }.Concat(Assemblies).Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
        }
    }

    public static class ViewModelBinder {
        public static Action<object, BindableObject, object> Bind = (viewModel, view, context) => {
            view.BindingContext = viewModel;
            (viewModel as IViewAware)?.AttachView(view, context);
        };
    }
}
