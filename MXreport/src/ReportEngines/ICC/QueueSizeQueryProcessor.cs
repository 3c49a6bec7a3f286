/*
 * Turns raw queue size query rows into report rows: it declares helper columns, splits rows by
 * time slice, drops rows outside the time frame and formats fields. When the template has
 * non-grouped columns for this query, each run of rows sharing the grouped columns, day and
 * SYS_GROUP_ID gets an extra row with queue size zero covering the time its rows do not account
 * for. Column extenders run next, and a final sort orders rows by the grouped columns. All steps
 * work on the inherited RawData table, which is reassigned after the time slice split.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC
{
    /// <summary>
    /// Processes results of the queue size query.
    /// </summary>
    internal class QueueSizeQueryProcessor : ICCQueryProcessor
    {
        internal QueueSizeQueryProcessor(ReportTemplate template, TimeSliceHelper timeSlicehelper, ICCDataProcessor dataProcessor)
            : base(template, timeSlicehelper, dataProcessor)
        {
        }

        protected override int GetQueryIndex()
        {
            // Fixed index identifying the queue size query for the base class.
            return 2;
        }

        protected override void SubProcess()
        {
            RawData.AddColumnDef("SYS_LEVEL", typeof(long));
            RawData.AddColumnDef("SYS_VALUE", typeof(long));
            RawData.AddColumnDef("SYS_START_PRESENCE", typeof(long));
            RawData.AddColumnDef("SYS_END_PRESENCE", typeof(long));
            RawData.AddColumnDef("SYS_DATE", typeof(DateTime));

            // Splitting comes before the time frame filter, so the filter runs on per-slice rows.
            RawData = TimeSliceHelper.SplitTableByTimeSlices(RawData);
            FilterTableByTimeFrame(RawData, "SYS_START_PRESENCE", null);
            FormatFields(Template, RawData, true, false);

            // Zero rows are added only when the query has at least one non-grouped column.
            if (Template.ColumnsByQuery(QueryIndex).Where(c => !c.Grouped).Count() >
                0)
            {
                InsertZeroQueueSizes();
            }

            ProcessColumnExtenders();

            RawData.Sort(Template.GroupedColumns.GetFields());
        }

        private void InsertZeroQueueSizes()
        {
            SaveTableForDebug(RawData, "queuesize-before-zero", null, true);
            List<string> columnNames = Template.GroupedColumns.Select(x => x.ColumnAlias).ToList();
            columnNames.Add("SYS_DATE");
            columnNames.Add("SYS_GROUP_ID");
            foreach (SmartRow row in RawData.Rows)
            {
                // Truncating the start time to its day makes runs break at each calendar day.
                row["SYS_DATE"] = ((DateTime)row["SYS_START_TIME"]).Date;
            }

            string[] columns = columnNames.ToArray();
            object[] lastValues = new object[columns.Length];
            long timeFramePeriod = TimeSliceHelper.GetTimeFramePeriod();
            long knownQueueSizeDuration = 0;
            int i = 0;
            // Sorting by the run keys puts equal keys next to each other, which the change
            // detection below relies on.
            RawData.Sort(string.Join(",", columns));

            for (; i < RawData.Rows.Count; ++i)
            {
                SmartRow row = RawData.Rows[i];
                bool needNewRow = false;
                for (int j = 0; j < columns.Length; ++j)
                {
                    if (!Equals(lastValues[j], row[columns[j]]))
                    {
                        needNewRow = true;
                        break;
                    }
                }

                // The first row is skipped because lastValues starts as all nulls and there is no
                // earlier run to close.
                if (needNewRow && i != 0)
                {
                    CreateZeroRow(RawData, columns, lastValues, knownQueueSizeDuration, timeFramePeriod, i);

                    // The insert shifted the current row down one place, so i is moved to it
                    // before the loop advances.
                    ++i;
                    knownQueueSizeDuration = 0;
                }

                // Sums the durations of the current run for its zero row.
                knownQueueSizeDuration += row.AsInt("SYS_VALUE");
                for (int j = 0; j < columns.Length; ++j)
                {
                    lastValues[j] = row[columns[j]];
                }
            }

            // The last run has no following key change, so it is closed here; an empty table gets
            // no zero row.
            if (RawData.Rows.Count > 0)
            {
                CreateZeroRow(RawData, columns, lastValues, knownQueueSizeDuration, timeFramePeriod, i);
            }

            SaveTableForDebug(RawData, "presence-after-offline", null, true);
        }

        private static void CreateZeroRow(SmartTable dtPresencesRaw, string[] columns, object[] lastValues,
                                          long knownQueueSizeDuration, long intervalDuration, int rowIndex)
        {
            // The zero row gets the period minus the run's summed durations, e.g. period 3600 and
            // known 3000 give 600 with QUEUESIZE 0.
            long unknownQueueSizeDuration = intervalDuration - knownQueueSizeDuration;
            SmartRow tmpRow = dtPresencesRaw.NewRow();
            for (int j = 0; j < columns.Length; ++j)
            {
                tmpRow[columns[j]] = lastValues[j];
            }

            tmpRow["SYS_VALUE"] = unknownQueueSizeDuration;
            tmpRow["QUEUESIZE"] = 0;

            // The row goes in at rowIndex - 1, one place before rowIndex.
            dtPresencesRaw.Rows.InsertAt(tmpRow, rowIndex - 1);
        }

        internal override string[] GetSystemColumnsToCalc()
        {
            // No system columns are calculated for this query.
            return new string[] { };
        }
    }
}
