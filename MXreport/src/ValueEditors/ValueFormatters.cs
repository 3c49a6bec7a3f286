/*
 * Turns the strings in a ValueList into display text, and single strings into SQL text, with one
 * ValueFormatter subclass per kind of value. Pairs of values display as "x and y". The date and
 * time classes all derive from CustomDateTime and differ only in the format string they pass to
 * its constructor.
 */
using System;

namespace MXreport.ValueEditors {
	internal static class ValueFormatters {
		internal class Single : ValueFormatter {
			public override string FormatValuesForDisplay(ValueList values) {
				// Only a list of exactly one element is shown; an empty or multi-value list gives
				// an empty string.
				if (values.Count == 1) return (values[0]);
				else return string.Empty;
			}
		}

		internal class RefValueFormatter : ValueFormatter {
			public override string FormatValuesForDisplay(ValueList values) {
				System.Diagnostics.Debug.Assert(values.Count == 2);
				return values[1];
			}

			public override string FormatValueForSql(string value) {
				return base.FormatValueForSql (value);
			}
		}

		internal class QuotedCommaSeparated : ValueFormatter {
			public override string FormatValueForSql(string value) {
				string	returnValue = string.Empty;

				// Each comma-separated piece is trimmed and passed to QuoteStr with a single
				// quote, and the results are joined with ", ".
				foreach (string item in value.Split(',')) {
					if (!string.IsNullOrEmpty (returnValue)) returnValue += ", ";
					returnValue += Cyronex.Utils.StrUtils.QuoteStr(item.Trim(), "'");
				}

				return returnValue;
			}

			public override string FormatValuesForDisplay(ValueList values) {
				string	returnValue = string.Empty;

				foreach (string item in values) {
					// The separator is added only once some text exists, so leading empty items
					// add no comma: the values "" and "b" give "b".
					if (!string.IsNullOrEmpty (returnValue)) returnValue += ", ";
					returnValue += item;
				}

				return returnValue;
			}
		}

		internal class Double : ValueFormatter {
			public override string FormatValuesForDisplay(ValueList values) {
				// Exactly two values display as "x and y"; any other count gives an empty string.
				if (values.Count == 2) return (values[0] + " and " + values[1]);
				else return string.Empty;
			}
		}

		internal class CustomDateTime : ValueFormatter {
			/// <summary>
			/// "g" is the general short date and time pattern, used when the parameterless
			/// constructor is called.
			/// </summary>
			protected	string	format = "g";

			public CustomDateTime() {}

			public CustomDateTime (string format) {
				this.format = format;
			}

			public override string FormatValuesForDisplay(ValueList values) {
				string returnValue = string.Empty;

				// System.DateTime is written out because the nested DateTime class shadows it
				// here; parsing uses the current culture and requires values[0] to exist.
				System.DateTime dt		= System.DateTime.Parse (values[0]);
				returnValue = dt.ToString (format);

				// A second value adds " and " plus the second date, and any values after two are
				// ignored.
				if (values.Count == 2) {
					dt = System.DateTime.Parse (values[1]);
					returnValue += " and " + dt.ToString (format);
				}

				return returnValue;
			}

			public override string FormatValueForSql (string value) {
				System.DateTime dt = System.DateTime.Parse (value);
				// The invariant culture keeps this year-month-day text the same whatever the
				// user's regional settings are.
				return dt.ToString ("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		internal class Date : ValueFormatters.CustomDateTime {
			public Date() : base ("d") {}
		}

		internal class DateTime : ValueFormatters.CustomDateTime {
			public DateTime() : base ("g") {}
		}

		internal class Time : ValueFormatters.CustomDateTime {
			public Time() : base ("t") {}
		}

		internal class TimeWithSecs : ValueFormatters.CustomDateTime {
			public TimeWithSecs() : base ("HH:mm:ss") {}
		}

		internal class DateTimeWithSecs : ValueFormatters.CustomDateTime {
			public DateTimeWithSecs() : base ("MM/dd/yyyy HH:mm:ss") {}
		}

		internal class ISO8601 : ValueFormatters.CustomDateTime {
			public ISO8601() : base ("yyyy-MM-ddTHH:mm:ss") {}
		}

		internal class Seconds : ValueFormatters.CustomDateTime {
			public Seconds() : base ("HH:mm:ss") {}

			public override string FormatValueForSql (string value) {
				System.DateTime dt = System.DateTime.Parse (value);
				// SQL receives the seconds since midnight, so "01:02:03" gives 3723.
				return dt.TimeOfDay.TotalSeconds.ToString();
			}		
		}

		internal class DayOfWeek : ValueFormatter {
			public override string FormatValuesForDisplay(ValueList values) {
				return DaysOfWeekSelector.FormattedValueToString (values[0]);
			}
		}

		internal class RelativeDateDispFormat : ValueFormatter {
			public override string FormatValuesForDisplay(ValueList values) {
				// values[0] must name a RelativeDate member, otherwise Enum.Parse throws; the
				// member's Description is what gets displayed.
				return Cyronex.Utils.EnumUtils.GetDescription <RelativeDate> ((RelativeDate)Enum.Parse (typeof (RelativeDate), values [0]));
			}
		}

		internal class GlobalCallId : ValueFormatter {
			public override string FormatValuesForDisplay(ValueList values) {
				long val;
				// Text that does not parse as a long displays as an empty string instead of
				// throwing.
				return long.TryParse (values[0], out val) ? Cyronex.Utils.GCID.ToString (val) : string.Empty;
			}
		}
	}
}
