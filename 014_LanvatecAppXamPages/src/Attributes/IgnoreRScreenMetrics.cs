/*
 * Marker attribute: RScreen.OnDeactivate skips saving activation metrics for any screen type that
 * carries it.
 */
using System;

namespace Lanvatec.AppXam.Pages.Attributes {
	public class IgnoreRScreenMetrics : Attribute { }
}
