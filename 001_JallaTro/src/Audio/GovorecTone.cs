/*
 * Tone choices with explicit numeric values that are not consecutive.
 */
using NLog;
using Lanvatec.AppXam.Core;

namespace JallaTro.Audio
{
	public enum GovorecTone
	{
		Default = 0,
		Female = 1,
		Male = 11
	}
}
