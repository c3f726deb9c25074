/*
 * Mode values: None is zero, and M1 to M4 are numbered one to four.
 */
namespace JallaTro.ViewModels
{
	public enum NaPotiMode
	{
		None = 0,
		M1,
		M2,
		M3,
		M4
	}
}
