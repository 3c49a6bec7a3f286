/*
 * Represents an inclusive integer range with a display title, used as a bucket for interval
 * statistics, and converts it to and from text and XML. Changing Start or End through the
 * properties regenerates the title. The constructors and FromXElement keep a title that is passed
 * in.
 */
using System;
using System.Linq;
using FastReport;
using FastReport.Data;
using DataTable = System.Data.DataTable;
using System.Xml.Linq;
using FastReport.Table;
using System.Reflection;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    /// <summary>
    /// Action (e.g. Time to Answer) interval bucket.
    /// </summary>
    [System.Reflection.ObfuscationAttribute(ApplyToMembers = true, Feature = "renaming")]
    public class BucketInterval
    {
        private int start;
        private int end;

        public int Start
        {
            get { return start; }
            set 
            {
                start = value;
                // Any change to a bound replaces Title with the generated default, discarding a
                // custom title.
                Title = GetDefaultTitle(start, end);
            }
        }

        public int End
        {
            get { return end; }
            set 
            {
                end = value;
                Title = GetDefaultTitle(start, end);
            }
        }

        public string Title { get; set; }

        private static string IntervalBoundToString(int bound)
        {
            if (bound == int.MaxValue) { return "*"; }
            return bound.ToString();
        }

        private static int IntervalBoundFromString(string str)
        {
            if (string.IsNullOrEmpty(str)) { return 0; }
            // Any text containing "*" means the open upper bound; empty or unparsable text becomes
            // 0, so "abc" yields 0.
            if (str.Contains("*")) { return int.MaxValue; }
            int value;
            if (!int.TryParse(str, out value)) { return 0; }
            return value;
        }

        public string StartAsStr
        {
            get { return IntervalBoundToString(this.Start); }
            set 
            { 
                this.Start = IntervalBoundFromString(value);
                // A start above the end is clamped to the end. Example: with End 60, setting
                // StartAsStr to "90" gives Start 60 and the title "60".
                if (this.Start > this.End)
                {
                    this.Start = this.End;
                }
            }
        }

        public string EndAsStr
        {
            get { return IntervalBoundToString(this.End); }
            set 
            { 
                this.End = IntervalBoundFromString(value);
                if (this.End < this.Start)
                {
                    this.End = this.Start;
                }
            }
        }

        /// <summary>
        /// Leaves both bounds at 0 and Title null until a bound is set.
        /// </summary>
        public BucketInterval() { }

        public BucketInterval(int start, int end)
            : this(start, end, GetDefaultTitle(start, end))
        {
        }

        public BucketInterval(int start, int end, string title)
        {
            this.start = start;
            this.end = end;
            this.Title = title;
        }

        /// <summary>
        /// Traced cases: (0, 30) gives "≤ 30", (31, 60) gives "31 - 60", (121, int.MaxValue) gives
        /// "121 ≥", and (5, 5) gives "5". Start int.MaxValue with end 0 gives "all".
        /// </summary>
        private static string GetDefaultTitle(int start, int end)
        {
            string buf = string.Empty;
            if (end == 0 && start == int.MaxValue) { return "all"; }
            if (start == end) { return start.ToString(); }
            if (start != 0)
            {
                buf = start.ToString();
            }
            if (end != int.MaxValue)
            {
                if (start == 0) { buf += "≤ "; }
                else { buf += " - "; }
                buf += end.ToString();
            }
            else
            {
                buf += " ≥";
            }
            return buf;
        }

        internal static BucketInterval FromXElement(XElement xInterval)
        {
            return new BucketInterval(
                XmlUtils.SafeAttributeInt(xInterval, "Start"),
                XmlUtils.SafeAttributeInt(xInterval, "End"),
                XmlUtils.SafeAttribute(xInterval, "Title"));
        }

        internal XElement ToXElement()
        {
            // Bounds are written as plain numbers, so the open bound is stored as int.MaxValue
            // rather than "*".
            return new XElement("Interval",
                new XAttribute("Start", Start),
                new XAttribute("End", End),
                new XAttribute("Title", Title));
        }
    }
}
