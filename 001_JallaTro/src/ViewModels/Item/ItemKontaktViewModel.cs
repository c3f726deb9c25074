/*
 * An empty subclass of ItemDescriptionViewModel that only provides a distinct type.
 */
namespace JallaTro.ViewModels.Item
{
    public class ItemKontaktViewModel : ItemDescriptionViewModel
    {
    }
}
