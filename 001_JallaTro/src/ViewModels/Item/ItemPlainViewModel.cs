/*
 * Empty subclasses of the item view models in plain, generic and description forms. They add no
 * members and only supply distinct types, and ItemPlainSwipeViewModel<T> also derives from
 * ItemDescriptionViewModel<T>.
 */
namespace JallaTro.ViewModels.Item
{
    public class ItemPlainViewModel : ItemViewModel
    {
    }

    public class ItemPlainViewModel<T> : ItemViewModel<T> where T : class    
    {
    }    

    public class ItemPlainDescriptionViewModel : ItemDescriptionViewModel
    {
    }

    public class ItemPlainDescriptionViewModel<T> : ItemDescriptionViewModel<T> where T : class
    { 
    }

    public class ItemPlainSwipeViewModel<T> : ItemDescriptionViewModel<T> where T : class
    {
    }
}
