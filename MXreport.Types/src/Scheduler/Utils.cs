/*
 * Defines two scheduler enums: ServiceCommand, the numbered commands and messages of the scheduler
 * service, and DayOfMonth, the day a monthly run is tied to. Every member of both carries an
 * explicit number, so reordering members does not change their values, and DayOfMonth members also
 * carry readable labels.
 */
using System.ComponentModel;

namespace MXreport.Scheduler
{
    /// <summary>
    /// Values 0 through 11 are set explicitly with no gaps; Unknown is 0, so a default-initialised
    /// ServiceCommand is Unknown.
    /// </summary>
    public enum ServiceCommand
    {
        Unknown = 0,
        UpdateConfig = 1,
        GetStatus = 2,
        GetLogHistory = 3,
        Pause = 4,
        Continue = 5,
        RunTask = 6,
        LogEntryAdded = 7,
        LogHistoryResp = 8,
        Handshake = 9,
        IsPaused = 10,
        GetServiceVersion = 11
    }

    /// <summary>
    /// Each DayN member's number equals its calendar day, so casting a day number from 1 to 31
    /// gives the matching member; no member has the value 0, so a default-initialised DayOfMonth
    /// holds a value outside the named set.
    /// </summary>
    public enum DayOfMonth
    {
        [Description("1 day of the month")]
        Day1 = 1,

        [Description("2 day of the month")]
        Day2 = 2,

        [Description("3 day of the month")]
        Day3 = 3,

        [Description("4 day of the month")]
        Day4 = 4,

        [Description("5 day of the month")]
        Day5 = 5,

        [Description("6 day of the month")]
        Day6 = 6,

        [Description("7 day of the month")]
        Day7 = 7,

        [Description("8 day of the month")]
        Day8 = 8,

        [Description("9 day of the month")]
        Day9 = 9,

        [Description("10 day of the month")]
        Day10 = 10,

        [Description("11 day of the month")]
        Day11 = 11,

        [Description("12 day of the month")]
        Day12 = 12,

        [Description("13 day of the month")]
        Day13 = 13,

        [Description("14 day of the month")]
        Day14 = 14,

        [Description("15 day of the month")]
        Day15 = 15,

        [Description("16 day of the month")]
        Day16 = 16,

        [Description("17 day of the month")]
        Day17 = 17,

        [Description("18 day of the month")]
        Day18 = 18,

        [Description("19 day of the month")]
        Day19 = 19,

        [Description("20 day of the month")]
        Day20 = 20,

        [Description("21 day of the month")]
        Day21 = 21,

        [Description("22 day of the month")]
        Day22 = 22,

        [Description("23 day of the month")]
        Day23 = 23,

        [Description("24 day of the month")]
        Day24 = 24,

        [Description("25 day of the month")]
        Day25 = 25,

        [Description("26 day of the month")]
        Day26 = 26,

        [Description("27 day of the month")]
        Day27 = 27,

        [Description("28 day of the month")]
        Day28 = 28,

        [Description("29 day of the month")]
        Day29 = 29,

        [Description("30 day of the month")]
        Day30 = 30,

        [Description("31 day of the month")]
        Day31 = 31,

        /// <summary>
        /// LastDayOfMonth uses 32, one past the largest calendar day, so it cannot collide with a
        /// real day number; the day it stands for varies by month, for example 30 in April and 28
        /// or 29 in February.
        /// </summary>
        [Description("last day of the month")]
        LastDayOfMonth = 32
    }
}
