/*
 * Read-only data for a group header: title, padding, separator visibility and height.
 */
using Xamarin.Forms;

namespace JallaTro.Abstract
{
	public interface IGroup
	{
		string Title { get; }


		public Thickness Padding { get; }

		public SeparatorVisibility Separator { get; }

		public int Height { get; }
	}
}
