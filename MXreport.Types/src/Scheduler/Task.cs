/*
 * Holds one scheduled report job: when it runs, which reports it runs, which output formats it
 * produces and where the results go (local path, FTP server, e-mails, network folder). Tasks are
 * read from and written to XML "task" elements. FTP servers, network folders and connections are
 * looked up by id in the SchedulerConfig passed in, so that config must be loaded first.
 * GetNextExecutionTime turns the trigger settings into the next run moment. TaskCollection wraps a
 * list of tasks under one "tasks" element.
 */
namespace MXreport.Scheduler
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using MXreport.UI.TemplateElements;
    using Cyronex.UI.Preview;
    using Cyronex.Utils;
    //------------------------------------------------------------------------------------------------------------------------
    public class Task
    {
        /// <summary>
        /// A task is active unless told otherwise; FromXElement overwrites this from the XML.
        /// </summary>
        private bool active = true;
        /// <summary>
        /// Default run time, 21:00.
        /// </summary>
        private TimeSpan time = new TimeSpan(21, 0, 0);
        private List<ReportConfig> reports = new List<ReportConfig>();
        private List<OutputReportType> outputFormats = new List<OutputReportType>();

        //--------------------------------------------------------------------------------------------------------------------
        public Task() { }

        /// <summary>
        /// Used for new tasks: HTML is the only output format and local storage is the
        /// SpecialFolder.Personal folder. The parameterless constructor leaves both empty.
        /// </summary>
        public Task(string name, TimeZoneInfo tz, AuxiliaryLists auxiliaryLists)
        {
            MXTimeZone = tz;
            SchemaAuxiliaryLists = auxiliaryLists;
            Name = name;
            OutputFormats.Add(OutputReportType.Html);
            LocalStoragePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        }

        //--------------------------------------------------------------------------------------------------------------------
        public String Name { get; set; }
        public Boolean Active { get => active; set => active = value; }
        public Types.MXConnection Connection { get; set; }
        /// <summary>
        /// Set only here or in FromXElement; it is passed on to each ReportConfig when reports are
        /// loaded or cloned.
        /// </summary>
        public TimeZoneInfo MXTimeZone { get; private set; }
        public AuxiliaryLists SchemaAuxiliaryLists { get; private set; }
        public TriggerPeriodicity TriggerPeriodicity { get; set; }
        public DayOfWeek DayOfWeek { get; set; }
        public DayOfMonth DayOfMonth { get; set; }
        public Int32 Month { get; set; }
        public TimeSpan Time { get => time; set => time = value; }
        public RelativeDate ReportDateFilter { get; set; }
        public List<ReportConfig> Reports { get => reports; set => reports = value; }
        public List<OutputReportType> OutputFormats { get => outputFormats; set => outputFormats = value; }
        //--------------------------------------------------------------------------------------------------------------------
        public String OutputFormatsAsString()
        {
            // Produces the text that OutputFormatsFromString reads back, e.g. a list holding only
            // Html gives "Html".
            return String.Join(",", OutputFormats.Select(x => x.ToString()).ToArray());
        }
        //--------------------------------------------------------------------------------------------------------------------
        public void OutputFormatsFromString(String commaSeparatedFormats)
        {
            // Replaces rather than merges, so the Html default from the constructor is dropped.
            // Pieces whose name resolves to Unknown are skipped.
            OutputFormats.Clear();
            foreach (String f in commaSeparatedFormats.Split(','))
            {
                OutputReportType t = EnumUtils.FromName<OutputReportType>(f);
                if (OutputReportType.Unknown != t)
                    OutputFormats.Add(t);
            }
        }
        //--------------------------------------------------------------------------------------------------------------------
        public override string ToString() => Name;
        //--------------------------------------------------------------------------------------------------------------------
        public String TriggerAsString()
        {
            // The text is the periodicity's description, then the weekday for Weekly or the
            // day-of-month description for Monthly, then the time.
            string result = EnumUtils.GetDescription(TriggerPeriodicity);
            switch (TriggerPeriodicity)
            {
                case TriggerPeriodicity.Weekly:
                    result += " on " + DayOfWeek.ToString();
                    break;
                case TriggerPeriodicity.Monthly:
                    result += " on the " + EnumUtils.GetDescription(DayOfMonth);
                    break;
            }
            // The fixed date is only a carrier so that ToShortTimeString formats hours and minutes
            // in the current culture; seconds are dropped.
            result += " @" + new DateTime(2010, 1, 1, Time.Hours, Time.Minutes, 0 ).ToShortTimeString();
            return result;
        }
        //--------------------------------------------------------------------------------------------------------------------
        #region Storage Parameters
        public String LocalStoragePath { get; set; }
        public FtpServerSettings FtpServer { get; set; }
        public String Emails { get; set; }
        public NetworkFolderSettings NetworkFolder { get; set; }
        #endregion
        //--------------------------------------------------------------------------------------------------------------------
        public static Task FromXElement(SchedulerConfig cfg, XElement xTask, TimeZoneInfo tz, AuxiliaryLists auxiliaryLists)
        {
            // A null element gives a task with only the time zone and auxiliary lists set; every
            // other member keeps its default.
            Task t = new Task() { MXTimeZone = tz, SchemaAuxiliaryLists = auxiliaryLists };
            if( null != xTask )
            {
                t.Name = XmlUtils.SafeAttribute(xTask, "name");
                t.Active = XmlUtils.SafeAttributeBool(xTask, "active");
                t.TriggerPeriodicity = XmlUtils.SafeAttributeEnum<TriggerPeriodicity>(xTask, "duration");
                t.DayOfWeek = XmlUtils.SafeAttributeEnum<DayOfWeek>(xTask, "dayOfWeek");
                t.ReportDateFilter = XmlUtils.SafeAttributeEnum<RelativeDate>(xTask, "reportDateFilter");
                t.DayOfMonth = XmlUtils.SafeAttributeEnum<DayOfMonth>(xTask, "dayOfMonth");
                t.Month = XmlUtils.SafeAttributeInt(xTask, "month");
                t.OutputFormatsFromString(XmlUtils.SafeAttribute(xTask, "output"));
                t.LocalStoragePath = XmlUtils.SafeAttribute(xTask, "localStoragePath");
                t.Emails = XmlUtils.SafeAttribute(xTask, "emails");
                // FTP server and network folder are matched by the string form of their Id. An
                // unknown id leaves Find's no-match default.
                t.FtpServer = cfg.FtpServers.Find(x => x.Id.ToString() == XmlUtils.SafeAttribute(xTask, "ftpServerId"));
                t.NetworkFolder = cfg.NetworkFolders.Find(x => x.Id.ToString() == XmlUtils.SafeAttribute(xTask, "networkFolderId"));
                // A missing or unparsable time keeps the 21:00 default.
                if( TimeSpan.TryParse(XmlUtils.SafeAttribute(xTask, "time"), out TimeSpan time) )
                    t.Time = time;
                foreach( var report in xTask.Elements("report") )
                    t.Reports.Add(ReportConfig.FromXElement(report, tz, auxiliaryLists));
                // Configs below version 2 name the connection by its display text, and later ones
                // by ConnectionId. ToXElement writes both attributes, so either reader finds it.
                if( cfg.Version < 2 )
                    t.Connection = cfg.MXConnections.Find(x => x.ToString() == XmlUtils.SafeAttribute(xTask, "connection"));
                else
                    t.Connection = cfg.MXConnections.Find(x => x.ConnectionId == XmlUtils.SafeAttribute(xTask, "connectionId"));
            }
            return t;
        }
        //--------------------------------------------------------------------------------------------------------------------
        public XElement ToXElement()
        {
            // Emails falls back to an empty string. The connection attributes use interpolation,
            // so a null connection writes empty values.
            var result = new XElement("task",
                                new XAttribute("name",                      Name),
                                new XAttribute("active",                    Active),
                                new XAttribute("connection",                $"{Connection}"),
                                new XAttribute("connectionId",              $"{Connection?.ConnectionId}"),
                                new XAttribute("duration",                  TriggerPeriodicity),
                                new XAttribute("dayOfWeek",                 DayOfWeek),
                                new XAttribute("dayOfMonth",                DayOfMonth),
                                new XAttribute("reportDateFilter",          ReportDateFilter),
                                new XAttribute("month",                     Month),
                                new XAttribute("time",                      Time.ToString()),
                                new XAttribute("localStoragePath",          LocalStoragePath),
                                new XAttribute("emails",                    Emails ?? String.Empty),
                                new XAttribute("output",                    OutputFormatsAsString())
                                );
            // The id attributes are written only when a server or folder is assigned.
            if (null != FtpServer)
                result.Add(new XAttribute("ftpServerId", FtpServer.Id));
            if (null != NetworkFolder)
                result.Add(new XAttribute("networkFolderId", NetworkFolder.Id));
            foreach( ReportConfig r in Reports )
                result.Add(r.ToXElement());
            return result;
        }
        //--------------------------------------------------------------------------------------------------------------------
        public Task Clone()
        {
            // MemberwiseClone shares Connection, FtpServer, NetworkFolder, the time zone and the
            // auxiliary lists with the original. Only the report and format lists are rebuilt, so
            // editing them in the clone leaves the original alone.
            Task clone = (Task)MemberwiseClone();
            clone.Reports = new List<ReportConfig>();
            foreach( ReportConfig r in Reports )
                clone.Reports.Add(ReportConfig.FromXElement(r.ToXElement(), MXTimeZone, clone.SchemaAuxiliaryLists));
            clone.OutputFormats = new List<OutputReportType>();
            clone.OutputFormats.AddRange(OutputFormats.ToArray());
            return clone;
        }
        //--------------------------------------------------------------------------------------------------------------------
        public DateTime GetNextExecutionTime(DateTime startTime)
        {
            // Starts at midnight of the start day and moves to the next day only when today's run
            // time has already passed. A start exactly at Time counts as today.
            DateTime res = startTime.Date;
            if (startTime.TimeOfDay > Time)
                res = startTime.AddDays(1);
            // Example: a Tuesday 22:00 start, Time 21:00 and Weekly on Friday give Wednesday here.
            // The loop then steps to Friday, and the result is Friday 21:00.
            switch (this.TriggerPeriodicity)
            {
                // Unrecognised periodicities behave like Daily.
                default:
                case TriggerPeriodicity.Daily:
                    break;
                case TriggerPeriodicity.Weekly:
                    while (res.DayOfWeek != DayOfWeek)
                    {
                        res = res.AddDays(1);
                    }
                    break;
                case TriggerPeriodicity.Monthly:
                    res = GetMonthlyExecutionTime(res);
                    break;
            }
            // Only the date of res is kept; the AddDays branch carries the start's clock time,
            // which is discarded here. Seconds are zero.
            return new DateTime(res.Year, res.Month, res.Day, time.Hours, time.Minutes, 0);
        }
        //--------------------------------------------------------------------------------------------------------------------
        private DateTime GetMonthlyExecutionTime(DateTime res)
        {
            // Values up to 31 are a calendar day: the date moves forward one day at a time until
            // it matches, so day 31 from 10 February lands on 31 March. Larger values act only as
            // LastDayOfMonth, which moves to the month's final day (28 or 29 in February). Any
            // other value returns res unchanged.
            int day = (int)this.DayOfMonth;
            if (day <= 31)
            {
                while (res.Day != day)
                    res = res.AddDays(1);
            }
            else if (this.DayOfMonth == DayOfMonth.LastDayOfMonth)
            {
                while (res.Day != DateTime.DaysInMonth(res.Year, res.Month))
                    res = res.AddDays(1);
            }
            return res;
        }
    } // class Task
    //------------------------------------------------------------------------------------------------------------------------
    public class TaskCollection : List<Task>
    {
        /// <summary>
        /// A null element gives an empty collection; each child "task" element becomes one Task, in
        /// document order.
        /// </summary>
        public static TaskCollection FromXElement(SchedulerConfig cfg, XElement xTasks, TimeZoneInfo tz, AuxiliaryLists auxiliaryLists)
        {
            TaskCollection res = new TaskCollection();
            if( null != xTasks)
            {
                foreach(var xTask in xTasks.Elements("task"))
                    res.Add(Task.FromXElement(cfg, xTask, tz, auxiliaryLists));
            }
            return res;
        }
        //--------------------------------------------------------------------------------------------------------------------
        public XElement ToXElement()
        {
            // Writes one child per task in list order, the shape FromXElement reads back.
            XElement res = new XElement("tasks");
            foreach (Task t in this)
                res.Add(t.ToXElement());
            return res;
        }
        //--------------------------------------------------------------------------------------------------------------------
    } // class TaskCollection
    //------------------------------------------------------------------------------------------------------------------------
} // namespace MXreport.Scheduler
