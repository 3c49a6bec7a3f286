using System;
using System.Data.Common;
using System.Linq;

namespace MXreport.ReportEngines.ICC
{
    /// <summary>
    /// One of the four ICC queries (calls, presence, queue size, callback requests): reads its
    /// result into RawData and turns it into rows that ICCDataProcessor joins into the result
    /// table by the grouped columns.
    /// </summary>
    internal abstract class ICCQueryProcessor
    {
        protected const string ACDGROUP_TAG = Constants.ICC.ACDGroupTag;

        private SmartTable cachedRawData;

        protected ICCQueryProcessor(ReportTemplate template, TimeSliceHelper timeSliceHelper, ICCDataProcessor dataProcessor)
        {
            Template = template;
            TimeSliceHelper = timeSliceHelper;
            DataProcessor = dataProcessor;
        }

        internal SmartTable RawData { get; set; }

        protected ReportTemplate Template { get; private set; }

        protected TimeSliceHelper TimeSliceHelper { get; private set; }

        protected ICCDataProcessor DataProcessor { get; private set; }

        /// <summary>
        /// Position of the query among the queries of the ICC report type.
        /// </summary>
        protected abstract int GetQueryIndex();

        protected int QueryIndex => GetQueryIndex();

        /// <summary>
        /// Turns RawData into rows ready to be joined: grouped values formatted, extender columns
        /// filled, sorted by the grouped columns.
        /// </summary>
        protected abstract void SubProcess();

        /// <summary>
        /// Engine columns of RawData that are summed into the result rows.
        /// </summary>
        internal abstract string[] GetSystemColumnsToCalc();

        internal void Process(DbDataAdapter dataAdapter)
        {
            RawData = DataProcessor.OpenSmartTable(dataAdapter);
            RawData.ProcessTableAfterOpen();
            RawData.TableName = GetType().Name;
            // A grouping this query has no element for, or a row has no value for, does not apply
            // to the row: it is marked not applicable there (so it is not added to the totals of
            // the outer group twice), and the result rows of that mark are removed at the end.
            foreach (ReportColumn column in Template.GroupedColumns)
            {
                RawData.AddColumnDef(column.ColumnAlias, typeof(string), Constants.NotApplicableTag);
                foreach (SmartRow row in RawData.Rows.Where(r => r.IsNull(column.ColumnAlias)))
                    row[column.ColumnAlias] = Constants.NotApplicableTag;
            }
            SaveTableForDebug(RawData, "icc-" + QueryIndex + "-raw", dataAdapter);
            // Column refreshes start again from the table as read.
            cachedRawData = RawData.Copy();
            SubProcess();
        }

        internal void ProcessCachedTable(ReportColumn[] columns)
        {
            RawData = cachedRawData.Copy();
            SubProcess();
        }

        internal void Clear()
        {
            RawData = null;
            cachedRawData = null;
        }

        /// <summary>
        /// The plain columns of this query, or those of them in <paramref name="subset"/>.
        /// </summary>
        internal ReportColumn[] GetColumnsToCalc(ReportColumn[] subset = null)
        {
            return Template.ColumnsByQuery(QueryIndex).Where(c => !c.Grouped && (subset == null || subset.Contains(c))).ToArray();
        }

        internal bool AnyColumnsInUse(ReportColumn[] columns)
        {
            return GetColumnsToCalc(columns).Length > 0;
        }

        protected void SafeAddColumnDef(string name, Type type)
        {
            RawData.AddColumnDef(name, type);
        }

        /// <summary>
        /// Drops the rows whose start (and end, when given) lies outside the report's dates or its
        /// time of day; the columns hold DateTime ticks.
        /// </summary>
        protected void FilterTableByTimeFrame(SmartTable table, string startColumn, string endColumn)
        {
            var r = Template.DateTimeRestrictions;
            Func<long, bool> inFrame = ticks =>
            {
                DateTime t = new DateTime(ticks);
                TimeSpan from = r.StartTime.TimeOfDay, to = r.EndTime.TimeOfDay;
                // A time frame running past midnight (22:00 - 06:00) keeps both ends of the day.
                bool inTime = from <= to ? t.TimeOfDay >= from && t.TimeOfDay <= to : t.TimeOfDay >= from || t.TimeOfDay <= to;
                return inTime && t.Date >= r.StartDate.Date && t.Date <= r.EndDate.Date;
            };
            table.Rows.RemoveAll(row => !inFrame(row.AsLong(startColumn)) || endColumn != null && !inFrame(row.AsLong(endColumn)));
        }

        /// <summary>
        /// Each extender of this query's columns creates its columns in RawData and fills them row
        /// by row.
        /// </summary>
        protected void ProcessColumnExtenders()
        {
            foreach (ReportColumn column in GetColumnsToCalc().Where(c => c.Extender != null))
            {
                column.Extender.CreateSmartTableColumns(RawData);
                foreach (SmartRow row in RawData.Rows)
                    column.Extender.FillDataTabelColumns(row);
            }
        }

        protected static void SaveTableForDebug(SmartTable table, string name, DbDataAdapter dataAdapter = null, bool saveSchema = true)
        {
            AbstractReportDataProcessor.SaveTableForDebug(table, name, dataAdapter, saveSchema);
        }

        protected static void FormatFields(ReportTemplate template, SmartTable table, bool preprocessDataOnly, bool decodeDictionary)
        {
            AbstractReportDataProcessor.FormatFields(template, table, preprocessDataOnly, decodeDictionary);
        }
    }
}
