/*
 * Fills the shared template cache with list-row templates for each item view model type. The
 * static constructor runs before the first instance is created, so the entries exist by the time
 * the base selector resolves rows by exact runtime type. Each generic ContentEntry variant reuses
 * the DataTemplate instance of its non-generic type. Several other types are mapped onto existing
 * entries instead of getting new ones. This constructor also registers
 * ItemDescriptionViewModel<ContentEntry>, the key the base class reads as its fallback.
 */
using Lanvatec.AppXam.Pages;
using JallaTro.DataTemplates;
using JallaTro.ViewModels.Item;
using Xamarin.Forms;

namespace JallaTro.DataTemplateSelector
{
    public class ListViewDataTemplateSelector : DataTemplateSelectorBase
    {
        static ListViewDataTemplateSelector()
        {
            // Lookup is by exact type, so each generic variant needs its own key even though it
            // maps to the same template.
            cache[typeof(ItemViewModel)]                           = new DataTemplate(typeof(DtItemView));
            cache[typeof(ItemViewModel<ContentEntry>)]             = cache[typeof(ItemViewModel)];

            cache[typeof(ItemDescriptionViewModel)]                = new DataTemplate(typeof(DtItemDescriptionView));
            cache[typeof(ItemDescriptionViewModel<ContentEntry>)]  = cache[typeof(ItemDescriptionViewModel)];

            cache[typeof(ItemPlainViewModel)]                      = new DataTemplate(typeof(DtItemPlainView));
            cache[typeof(ItemPlainViewModel<ContentEntry>)]        = cache[typeof(ItemPlainViewModel)];

            cache[typeof(ItemPlainDescriptionViewModel)]           = new DataTemplate(typeof(DtItemDescriptionPlainView));
            cache[typeof(ItemPlainDescriptionViewModel<ContentEntry>)] = cache[typeof(ItemPlainDescriptionViewModel)];

            cache[typeof(ItemTextViewModel)]                       = new DataTemplate(typeof(DtItemTextView));
            cache[typeof(ItemTextViewModel<ContentEntry>)]         = cache[typeof(ItemTextViewModel)];
            cache[typeof(ItemPickerViewModel)]                     = new DataTemplate(typeof(DtItemPickerView));
            cache[typeof(ItemSwitchACHCViewModel)]                 = new DataTemplate(typeof(DtItemACHCSwitchView));
            cache[typeof(ItemSwitchViewModel)]                     = new DataTemplate(typeof(DtItemSwitchView));
            cache[typeof(ItemSliderViewModel)]                     = new DataTemplate(typeof(DtItemSliderView));

            cache[typeof(ItemTimeFilterAddViewModel)]              = new DataTemplate(typeof(DtItemTimeFilterAddView));
            cache[typeof(ItemTimeFilterViewModel)]                 = new DataTemplate(typeof(DtItemTimeFilter));

            cache[typeof(ItemCameraViewModel)]                     = new DataTemplate(typeof(DtItemCameraView));

            // Must come after the ItemViewModel line, since it copies that entry; reading the key
            // before it is set would throw KeyNotFoundException.
            cache[typeof(ItemBurjaViewModel)]                      = cache[typeof(ItemViewModel)];

            cache[typeof(ItemPotovalniCasViewModel)]               = new DataTemplate(typeof(DtItemPotovalniCasView));
            
            cache[typeof(ItemPocivalisceViewModel)]                = cache[typeof(ItemViewModel<ContentEntry>)];
            
            // Search results are rendered with the plain description row, the same instance as
            // ItemPlainDescriptionViewModel.
            cache[typeof(Service.SearchResultItem)]                = cache[typeof(ItemPlainDescriptionViewModel)];
            
            cache[typeof(ViewModels.Other.RecentSearchItem)]        = new DataTemplate(typeof(DtItemPlainSwipeView));
        }

    }
}
