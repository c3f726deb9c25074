/*
 * Formats time spans as short day, hour and minute text. The nullable overload delegates to the
 * non-nullable one.
 */
using System;
using Xamarin.Essentials;

namespace Lanvatec.AppXam.Pages {
	public static class Helper {

		/// <summary>
		/// A null span returns onNullValue, or an empty string when that is null.
		/// </summary>
		public static string RToString(this TimeSpan? ts, string onNullValue = null, bool noSpace = false) {
			var retval = onNullValue ?? string.Empty;

			if (ts.HasValue) {
				retval = ts.Value.RToString(noSpace);
			}

			return retval;
		}
		/// <summary>
		/// Zero parts and seconds are dropped. For example, 1 day 2 h 0 min 30 s becomes "1 d 2 h"
		/// after the trailing space is trimmed. A negative span or one under a minute gives "&lt; 1
		/// min".
		/// </summary>
		public static string RToString(this TimeSpan ts, bool noSpace = false) {
			var retval = string.Empty;
			var tmp = new TimeSpan(ts.Ticks);

			if (tmp.Days > 0) {
				retval += noSpace ? string.Format("{0:%d}d ", ts) : string.Format("{0:%d} d ", ts);
			}
			if (tmp.Hours > 0) {
				retval += noSpace ? string.Format("{0:%h}h ", ts) : string.Format("{0:%h} h ", ts);
			}
			if (tmp.Minutes > 0) {
				retval += noSpace ? string.Format("{0:%m}min", ts) : string.Format("{0:%m} min", ts);
			}

			retval = retval.Trim();

			if (string.IsNullOrWhiteSpace(retval)) {
				retval = noSpace ? "< 1min" : "< 1 min";
			}

			return retval;
		}
	}
}
