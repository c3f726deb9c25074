/*
 * Kinds of item in the saved-location list: home, work, NaPoti and other.
 */
namespace JallaTro.ViewModels.Other
{
    public enum SavedLocationListItemType
    {
        Home,
        Work,
        NaPoti,
        Other
    }
}
