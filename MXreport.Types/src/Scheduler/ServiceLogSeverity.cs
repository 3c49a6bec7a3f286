/*
 * Severity levels for scheduler service log entries, numbered from Start 0 to Fatal 6.
 */
namespace MXreport.Scheduler
{
    public enum ServiceLogSeverity
    {
        Start = 0,
        Finish = 1,
        Debug = 2,
        Info = 3,
        Warning = 4,
        Error = 5,
        Fatal = 6,
    }
}
