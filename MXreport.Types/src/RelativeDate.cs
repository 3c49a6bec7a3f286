/*
 * Names the relative date ranges a report can cover, from today through the previous year, each
 * paired with a readable Description label.
 */
using System.Reflection;
using System.ComponentModel;
using Cyronex.Utils;

namespace MXreport
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    public enum RelativeDate
    {
        /// <summary>
        /// Unknown takes the implicit value 0, so a default-initialised RelativeDate is Unknown,
        /// and its label is empty.
        /// </summary>
        [Description("")]
        Unknown,

        [Description("today")]
        Today,

        [Description("yesterday")]
        Yesterday,

        [Description("previous 2 days")]
        Last2Days,

        [Description("previous 3 days")]
        Last3Days,

        [Description("current week")]
        ThisWeek,

        [Description("previous week")]
        LastWeek,

        [Description("previous 7 days")]
        Last7Days,

        [Description("current month")]
        ThisMonth,

        [Description("previous month")]
        LastMonth,

        [Description("current year")]
        ThisYear,

        [Description("previous year")]
        LastYear
    }
}
