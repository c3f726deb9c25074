/*
 * Builds the cells of a traffic calendar and the helpers that feed them. The CalendarDay
 * constructor reads a Koledar record through the extension methods, turns each half-day status
 * into a theme color, and builds a spoken label and a localized title from the cell's date. Date
 * is not stored: every read works it out again from the record, so DayOfMonth, the spoken label
 * and the title all round the same way. GetDayColumn places a date in a week grid that starts on
 * Monday.
 */
using System;
using Caliburn.Micro;
using JallaTro.Data.Types;
using JallaTro.Localization.Manager;
using JallaTro.Resources;
using Xamarin.Forms;

namespace JallaTro.ViewModels.Content
{
	public class CalendarDay : PropertyChangedBase
	{
		private Color _backgroundColor;

		private Color _textColor;

		/// <summary>
		/// Each read returns a new placeholder with no data, so its Date falls back to the current
		/// time and its texts stay null.
		/// </summary>
		public static CalendarDay Empty
		{
			get
			{
				return new CalendarDay(Color.Transparent, null, Color.Transparent);
			}
		}

		public int DayOfMonth
		{
			get
			{
				return Date.Day;
			}
		}

		public string DayOfMonthSpeech { get; set; }

		public DateTime Date
		{
			get
			{
				return getRealDate();
			}
		}

		public Color MorningColor { get; set; }

		public string MorningText { get; set; }

		public Color AfternoonColor { get; set; }

		public string AfternoonText { get; set; }

		public Color BackgroundColor
		{
			get
			{
				return _backgroundColor;
			}
			set
			{
				Set(ref _backgroundColor, value, "BackgroundColor");
			}
		}

		public Color TextColor
		{
			get
			{
				return _textColor;
			}
			set
			{
				Set(ref _textColor, value, "TextColor");
			}
		}

		public string Title { get; set; }

		public string Opomba { get; set; }

		public string Opomba2 { get; set; }

		public Koledar Data { get; set; }

		/// <summary>
		/// With null data only the two colors are set, and every other property keeps its default.
		/// </summary>
		public CalendarDay(Color textColor, Koledar data, Color backgroundColor)
		{
			TextColor = textColor;
			BackgroundColor = backgroundColor;
			if (data != null)
			{
				Opomba = data.GetOpomba();
				Opomba2 = data.GetOpomba2();
				MorningText = data.GetMorningText();
				AfternoonText = data.GetAfternoonText();
				// Data must be set before Date is read below, because getRealDate reads it.
				// Otherwise the spoken label and the title would use the current time.
				Data = data;
				MorningColor = StatusToColor(data.AmebisItem.statusMorning);
				AfternoonColor = StatusToColor(data.AmebisItem.statusAfternoon);
				DayOfMonthSpeech = KoledarExtensions.GetAccessibilityText(Date);
				Title = string.Format(LocalizationManager.Localize("PrometniKoledarView_ForecastFor"), string.Format("{0}. {1}. {2}", Date.Day, Date.Month, Date.Year));
			}
		}

		/// <summary>
		/// Returns the record's date when it has one, else DateTime.Now. A value whose hour is not
		/// zero moves to the start of the next day: 23:30 becomes 23:30 a day later, minus 23 hours
		/// gives 00:30, and minus 30 minutes gives 00:00. Seconds are not cleared, and a value at
		/// hour 0 is returned unchanged even when its minutes are not zero.
		/// </summary>
		private DateTime getRealDate()
		{
			if (Data != null)
			{
				DateTime? datum = Data.AmebisItem.datum;
				if (datum.HasValue)
				{
					datum = Data.AmebisItem.datum;
					DateTime value = datum.Value;
					if (value.Hour != 0)
					{
						value = value.AddDays(1.0);
						value = value.AddHours(0 - value.Hour);
						value = value.AddMinutes(0 - value.Minute);
						return value;
					}
					return value;
				}
			}
			return DateTime.Now;
		}

		/// <summary>
		/// Resolves the theme from the IoC container on every call. A null status, or any status
		/// other than the three listed, maps to green.
		/// </summary>
		private Color StatusToColor(string status)
		{
			ResourcesManager resourcesManager = Caliburn.Micro.IoC.Get<ResourcesManager>();
			switch (status)
			{
			case "yellow":
				return resourcesManager.ColorYellow;
			case "orange":
				return resourcesManager.ColorOrange;
			case "red":
				return resourcesManager.ColorRed;
			default:
				return resourcesManager.ColorGreen;
			}
		}
	}
	public static class KoledarExtensions
	{
		/// <summary>
		/// Monday gives column 0 and Saturday gives 5. Sunday is handled separately because
		/// DayOfWeek.Sunday is 0, and the subtraction would give -1.
		/// </summary>
		public static int GetDayColumn(this DateTime date)
		{
			DayOfWeek dayOfWeek = date.DayOfWeek;
			if (dayOfWeek == DayOfWeek.Sunday)
			{
				return 6;
			}
			return (int)(dayOfWeek - 1);
		}

		/// <summary>
		/// Returns string.Empty only for a null record. A record whose field is null still yields
		/// null; the same holds for GetOpomba2.
		/// </summary>
		public static string GetOpomba(this Koledar data)
		{
			if (data != null)
			{
				return data.opomba;
			}
			return string.Empty;
		}

		public static string GetOpomba2(this Koledar data)
		{
			if (data != null)
			{
				return data.opomba2;
			}
			return string.Empty;
		}

		/// <summary>
		/// Prefers the record's own text and falls back to the nested item's description.
		/// Whitespace-only values count as missing, so the result is never null; GetAfternoonText
		/// follows the same order.
		/// </summary>
		public static string GetMorningText(this Koledar data)
		{
			if (data != null)
			{
				if (!string.IsNullOrWhiteSpace(data.textMorning))
				{
					return data.textMorning;
				}
				if (data.AmebisItem != null && !string.IsNullOrWhiteSpace(data.AmebisItem.opisMorning))
				{
					return data.AmebisItem.opisMorning;
				}
			}
			return string.Empty;
		}

		public static string GetAfternoonText(this Koledar data)
		{
			if (data != null)
			{
				if (!string.IsNullOrWhiteSpace(data.textAfternoon))
				{
					return data.textAfternoon;
				}
				if (data.AmebisItem != null && !string.IsNullOrWhiteSpace(data.AmebisItem.opisAfternoon))
				{
					return data.AmebisItem.opisAfternoon;
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Writes the Slovenian weekday name directly followed by day. month. year, with no space
		/// between the name and the day number.
		/// </summary>
		public static string GetAccessibilityText(DateTime date)
		{
			string text = "";
			switch (date.DayOfWeek)
			{
			case DayOfWeek.Monday:
				text += "Ponedeljek";
				break;
			case DayOfWeek.Tuesday:
				text += "Torek";
				break;
			case DayOfWeek.Wednesday:
				text += "Sreda";
				break;
			case DayOfWeek.Thursday:
				text += "Četrtek";
				break;
			case DayOfWeek.Friday:
				text += "Petek";
				break;
			case DayOfWeek.Saturday:
				text += "Sobota";
				break;
			case DayOfWeek.Sunday:
				text += "Nedelja";
				break;
			}
			text += string.Format("{0}. {1}. {2}", date.Day, date.Month, date.Year);
			return text;
		}
	}
}
