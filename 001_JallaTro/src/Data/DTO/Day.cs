/*
 * Weekdays numbered as distinct powers of two, from Monday 1 to Sunday 64.
 */
namespace JallaTro.Data.DTO
{
	public enum Day
	{
		Monday = 1,
		Tuesday = 2,
		Wednesday = 4,
		Thursday = 8,
		Friday = 16,
		Saturday = 32,
		Sunday = 64
	}
}
