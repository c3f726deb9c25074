/*
 * Registers the group title template in the shared cache. The plain and ContentEntry-generic group
 * title view models both map to one DataTemplate instance.
 */
using JallaTro.DataTemplates;
using JallaTro.ViewModels.Item;
using Lanvatec.AppXam.Pages;
using Xamarin.Forms;

namespace JallaTro.DataTemplateSelector
{
    public class GroupDataTemplateSelector : DataTemplateSelectorBase
    {
        static GroupDataTemplateSelector()
        {
            cache[typeof(GroupTitleViewModel)] = new DataTemplate(typeof(DtGroupTitleView));
            cache[typeof(GroupTitleViewModel<ContentEntry>)] = cache[typeof(GroupTitleViewModel)];
        }
    }
}
