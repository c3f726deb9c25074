/*
 * Picks a DataTemplate by looking up the item's exact runtime type. The lookup uses one static
 * dictionary that all derived selectors fill and share.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace JallaTro.DataTemplateSelector
{
    public abstract class DataTemplateSelectorBase : Xamarin.Forms.DataTemplateSelector
    {
        protected static readonly Dictionary<Type, DataTemplate> cache = new Dictionary<Type, DataTemplate>();

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (item != null)
            {
                var itemType = item.GetType();

                if (cache.ContainsKey(itemType))
                {
                    return cache[itemType];
                }
            }

            // Null or unregistered items fall back to the ItemDescriptionViewModel<ContentEntry>
            // template. The indexer throws if no subclass has registered that key.
            return cache[typeof(ViewModels.Item.ItemDescriptionViewModel<Lanvatec.AppXam.Pages.ContentEntry>)];
        }
    } 
}
