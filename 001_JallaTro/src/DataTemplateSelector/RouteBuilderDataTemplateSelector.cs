/*
 * Gives the last RouteBuilderEntry in a bindable layout's items source its own view and the others
 * the standard item view. Other item types get null.
 */
using JallaTro.DataTemplates.RouteBuilder;
using JallaTro.ViewModels.Other.ZemljevidWrapperComponents;
using System.Linq;
using Xamarin.Forms;

namespace JallaTro.DataTemplateSelector
{

    public class RouteBuilderDataTemplateSelector : Xamarin.Forms.DataTemplateSelector
    {
        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item is RouteBuilderEntry rbe)
            {
                // The object cast forces a reference comparison, so the same instance appearing
                // earlier in the list also gets the last-item view.
                if ((object)BindableLayout.GetItemsSource(container).Cast<RouteBuilderEntry>().LastOrDefault() == rbe)
                    return new DataTemplate(typeof(RouteBuilderLastItemView));
                else
                    return new DataTemplate(typeof(RouteBuilderItemView));
            }

            return null;
        }
    }
}
