/*
 * Road direction for a report: None is -1, Mine 0, Opposite 1.
 */
namespace JallaTro.Data.DTO.MapEvents
{
	public enum ReportRoadDirection
	{
		None = -1,
		Mine,
		Opposite
	}
}
