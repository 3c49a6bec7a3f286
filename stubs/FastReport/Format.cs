// Stand-in for the FastReport report engine: value formats of text objects and cells.
using System;
using System.Globalization;

namespace FastReport.Format
{
    public class FormatBase
    {
        /// <summary>The value as text; null and DBNull give "".</summary>
        public virtual string FormatValue(object value) => value == null || value is DBNull ? "" : Apply(value);

        internal virtual string Apply(object value) => Convert.ToString(value);
    }

    public class NumberFormat : FormatBase
    {
        public int DecimalDigits { get; set; } = 2;
        public string DecimalSeparator { get; set; } = ".";
        public string GroupSeparator { get; set; } = ",";
        /// <summary>When set, the separators of the current culture are used instead of the ones above.</summary>
        public bool UseLocale { get; set; } = true;

        internal override string Apply(object value)
        {
            NumberFormatInfo info = UseLocale ? NumberFormatInfo.CurrentInfo
                : new NumberFormatInfo { NumberDecimalSeparator = DecimalSeparator, NumberGroupSeparator = GroupSeparator };
            return value is IConvertible && !(value is string) ? Convert.ToDouble(value).ToString("N" + DecimalDigits, info) : value.ToString();
        }
    }

    /// <summary>A fraction as a percentage: 0.25 gives "25.00%".</summary>
    public class PercentFormat : FormatBase
    {
        internal override string Apply(object value) =>
            value is IConvertible && !(value is string) ? Convert.ToDouble(value).ToString("P2", CultureInfo.CurrentCulture) : value.ToString();
    }

    public class TimeFormat : FormatBase
    {
        public string Format { get; set; } = "t";

        internal override string Apply(object value) => value is IFormattable f ? f.ToString(Format, CultureInfo.CurrentCulture) : value.ToString();
    }
}
