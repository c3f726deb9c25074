/*
 * Empty subclass of ItemViewModel<ContentEntry> that only provides a distinct item type.
 */
using JallaTro.Account;
using Lanvatec.AppXam.Pages;

namespace JallaTro.ViewModels.Item
{
    public class ItemPotovalniCasViewModel : ItemViewModel<ContentEntry>
    {
    }
}
