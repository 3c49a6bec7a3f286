/*
 * Date helpers: the current time in a chosen zone, the start of a month, year or week, and
 * conversions to and from strings. The display methods use the current culture's standard
 * patterns. The Db methods use fixed patterns under the invariant culture, so what they write and
 * read does not depend on the user's settings, and parsing needs an exact match of the pattern.
 */
using System;
using System.Globalization;

namespace Cyronex.Utils
{
  /// <summary>
  /// Time in a given zone, period starts, and the display and database formats of dates.
  /// </summary>
  public static class DateTimeUtils
  {
    private const string DbDate = "yyyy-MM-dd";
    private const string DbTime = "HH:mm:ss";
    private const string DbDateTime = DbDate + " " + DbTime;

    /// <summary>
    /// The current time in the zone; a null zone means this machine's.
    /// </summary>
    public static DateTime Now(TimeZoneInfo timeZone)
    {
      // ConvertTimeFromUtc gives the zone's wall-clock time, including daylight saving.
      return timeZone == null ? DateTime.Now : TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, timeZone);
    }

    public static DateTime Today(TimeZoneInfo timeZone)
    {
      return Now(timeZone).Date;
    }

    public static DateTime Min(DateTime a, DateTime b)
    {
      return a < b ? a : b;
    }

    public static DateTime Max(DateTime a, DateTime b)
    {
      return a > b ? a : b;
    }

    /// <summary>
    /// Building a new DateTime drops the time of day, so the result is midnight of the 1st; the
    /// same holds for the first day of the year.
    /// </summary>
    public static DateTime GetFirstDayOfMonth(DateTime d)
    {
      return new DateTime(d.Year, d.Month, 1);
    }

    public static DateTime GetFirstDayOfYear(DateTime d)
    {
      return new DateTime(d.Year, 1, 1);
    }

    /// <summary>
    /// The start of d's week, the week starting on the current culture's first day of the week.
    /// </summary>
    public static DateTime GetFirstDayOfWeek(DateTime d)
    {
      // The number of days back to the week's first day; adding 7 keeps the left side non-negative
      // before the modulo. With Monday first, a Sunday gives (7 + 0 - 1) % 7 = 6 and a Wednesday
      // gives (7 + 3 - 1) % 7 = 2.
      int offset = (7 + (int)d.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek) % 7;
      // Date drops the time, so the result is midnight of that day.
      return d.Date.AddDays(-offset);
    }

    public static string ShortDateTimePattern(DateTimeFormatInfo info)
    {
      return info.ShortDatePattern + " " + info.ShortTimePattern;
    }

    /// <summary>
    /// These follow the current culture, so their output changes with the user's settings; database
    /// text goes through the Db methods below instead.
    /// </summary>
    public static string ToLongDate(this DateTime d) => d.ToString("D");
    public static string ToShortDate(this DateTime d) => d.ToString("d");
    public static string ToLongTime(this DateTime d) => d.ToString("T");
    public static string ToShortTime(this DateTime d) => d.ToString("t");
    public static string ToLongDateLongTime(this DateTime d) => d.ToLongDate() + " " + d.ToLongTime();
    public static string ToLongDateShortTime(this DateTime d) => d.ToLongDate() + " " + d.ToShortTime();
    public static string ToShortDateLongTime(this DateTime d) => d.ToShortDate() + " " + d.ToLongTime();
    public static string ToShortDateShortTime(this DateTime d) => d.ToShortDate() + " " + d.ToShortTime();

    public static string ToDbDate(this DateTime d) => d.ToString(DbDate, CultureInfo.InvariantCulture);
    public static string ToDbTime(this DateTime d) => d.ToString(DbTime, CultureInfo.InvariantCulture);
    public static string ToDbDateTime(this DateTime d) => d.ToString(DbDateTime, CultureInfo.InvariantCulture);

    public static DateTime? TryParceDateFromDb(string s) => TryParse(s, DbDate);
    public static DateTime? TryParceTimeFromDb(string s) => TryParse(s, DbTime);
    public static DateTime? TryParceDateTimeFromDb(string s) => TryParse(s, DbDateTime);

    private static DateTime? TryParse(string s, string format)
    {
      // Null, an empty string, surrounding spaces or any text that does not match the pattern
      // exactly gives null instead of throwing.
      return DateTime.TryParseExact(s, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d) ? d : (DateTime?)null;
    }
  }
}
