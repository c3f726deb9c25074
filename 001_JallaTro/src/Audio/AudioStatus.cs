/*
 * Playback states. Idle is an alias that shares Stopped's value, zero.
 */
namespace JallaTro.Audio
{
	public enum AudioStatus
	{
		Stopped,
		Loading,
		Playing,
		None,
		Idle = Stopped
	}
}
