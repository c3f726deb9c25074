/*
 * Settable selection and move state: the selected flag, move permissions, and counts of items to
 * skip at the top and bottom.
 */
namespace JallaTro.Abstract
{
	public interface ISelected
    {
        public bool IsSelected { get; set; }

        public bool CanMove { get; set; }

        public bool CanMoveUp { get; set; }

        public bool CanMoveDown { get; set; }

        public int SkipItemsTop { get; set; }

        public int SkipItemsBottom { get; set; }
    }
}
