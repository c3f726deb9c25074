/*
 * Exposes move-up and move-down commands and a flag for whether reordering is allowed.
 */
using System.Windows.Input;

namespace JallaTro.Abstract
{
    public interface ITouchActionReorder
	{
		public ICommand MoveUp { get; }

		public ICommand MoveDown { get; }

		public bool CanReorder { get; }
	}
}
