/*
 * Lists how often a scheduled trigger repeats: daily, weekly or monthly, each with a display
 * label.
 */
using System.ComponentModel;
using System.Security.Cryptography;

namespace MXreport
{
    public enum TriggerPeriodicity
    {
        [Description("Daily")]
        Daily,

        [Description("Weekly")]
        Weekly,

        [Description("Monthly")]
        Monthly
    }
}
