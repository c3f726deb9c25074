/*
 * Lets a type react to a favourite status change and return a boolean.
 */
namespace JallaTro.Abstract
{
    public interface IReactFavouriteStatusChange
    {

        bool Refresh(bool isFavourite);
    }
}
