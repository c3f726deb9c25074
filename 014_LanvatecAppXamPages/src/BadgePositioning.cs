/*
 * Names of the badge placement modes, exposed on ContentEntry as a change-notifying property.
 */
using System;

namespace Lanvatec.AppXam.Pages {
	public enum BadgePositioning {
		Single,
		Column,
		Bottom,
		LeftOfTitle,
		Left,
		Right,
		TopBottomSplit,
		TopBottomNewRows
	}
}
