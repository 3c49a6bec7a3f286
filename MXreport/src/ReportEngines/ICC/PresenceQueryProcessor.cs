/*
 * Turns raw presence rows into per-user presence intervals that do not overlap, for each user and
 * group and again for the user alone ("pure agent"), then adds a LoggedOut row per user and day
 * for the time not covered. SubProcess fixes the order: tick columns are filled first, OnCall rows
 * may be added from another query's talk time, rows are split by time slice and filtered, overlaps
 * are resolved, and offline rows come last. A debug snapshot of RawData is saved after each step.
 * Every merge works on the PeriodStart and PeriodEnd ticks rather than on the DateTime columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cyronex.Utils.Logger;
using System.Data.Common;
using MXreport.ReportEngines.ICC.ReportElementExtenders;

namespace MXreport.ReportEngines.ICC
{
    class PresenceQueryProcessor : ICCQueryProcessor
    {
        internal PresenceQueryProcessor(ReportTemplate template, TimeSliceHelper timeSlicehelper, ICCDataProcessor dataProcessor)
            : base(template, timeSlicehelper, dataProcessor) { }

        /// <summary>
        /// Identifies this processor's query; talk-time rows come from a different one,
        /// DataProcessor.Queries[0].
        /// </summary>
        protected override int GetQueryIndex()
        {
            return 1;
        }

        protected override void SubProcess()
        {
            AddSystemColumns();
            FillPeriodFields();
            SaveTableForDebug(RawData, "icc-1-presence-1-rawdata");

            // OnCall rows are only derived when the template shows the on-the-phone column, so
            // otherwise no OnCall presence enters the later merges.
            if (Template.AllColumns.Exists(x => x.ColumnAlias == "PRESENCE_ON_THE_PHONE"))
            {
                InsertOnCallPresenceFromTalkTime();
                SaveTableForDebug(RawData, "icc-1-presence-2-after-talktime");
            }

            // Runs after the OnCall rows are added, so they are split by time slice together with
            // the ordinary presence rows.
            RawData = TimeSliceHelper.SplitTableByTimeSlices(RawData);
            SaveTableForDebug(RawData, "icc-1-presence-3-split");

            FilterTableByTimeFrame(RawData, "SYS_START_PRESENCE", "SYS_END_PRESENCE");
            SaveTableForDebug(RawData, "icc-1-presence-4-filter");

            // The first merge keys on user and group only, so each user's presences are resolved
            // separately within each group.
            CheckIntersectedIntervals(RawData);
            SaveTableForDebug(RawData, "icc-1-presence-5-intervals");

            FormatFields(Template, RawData, true, false);

            CalculatePureAgentPresences(RawData);
            SaveTableForDebug(RawData, "icc-1-presence-6-pure-agent");
            
            InsertOfflinePresence(RawData);
            SaveTableForDebug(RawData, "icc-1-presence-7-offline");
            
            ProcessColumnExtenders();
            SaveTableForDebug(RawData, "icc-1-presence-8-extenders-finish");
        }

        /// <summary>
        /// Copies start and end times into tick columns, because ProcessIntersectedRows builds its
        /// intervals from PeriodStart and PeriodEnd alone.
        /// </summary>
        private void FillPeriodFields()
        {
            Logger.Log();

            foreach (SmartRow row in RawData.Rows)
            {
                row[Constants.PeriodStart] = ((DateTime)row[Constants.StartTime]).Ticks;
                row[Constants.PeriodEnd] = ((DateTime)row[Constants.EndTime]).Ticks;
            }
        }

        /// <summary>
        /// Declares every column that later steps write into, including Date, which is only filled
        /// by InsertOfflinePresence.
        /// </summary>
        private void AddSystemColumns()
        {
            SafeAddColumnDef(Constants.ICC.PresenceBasicType, typeof(int));
            SafeAddColumnDef(Constants.StartTime, typeof(DateTime));
            SafeAddColumnDef(Constants.EndTime, typeof(DateTime));
            SafeAddColumnDef(Constants.ICC.UserId, typeof(long));
            SafeAddColumnDef(Constants.ICC.GroupId, typeof(long));
            SafeAddColumnDef(Constants.NestedLevel, typeof(long));
            SafeAddColumnDef(Constants.Value, typeof(int));
            SafeAddColumnDef(Constants.PeriodStart, typeof(long));
            SafeAddColumnDef(Constants.PeriodEnd, typeof(long));
            SafeAddColumnDef(Constants.ICC.PureAgent, typeof(int));
            SafeAddColumnDef(Constants.Date, typeof(DateTime));
        }

        private void CheckIntersectedIntervals(SmartTable data)
        {
            Logger.Log();

            List<SmartRow> resultRows = CheckIntersectedIntervals(data, new string[] {
                Constants.ICC.UserId,
                Constants.ICC.GroupId
            });

            string[] periodColumns = Template.GroupedColumns.Where(c => c.Element.IsPeriodOfTime).Select(c => c.ColumnAlias).ToArray();

            // The merged rows were built against this same table, so after clearing they can be
            // added back as its only content.
            data.Rows.Clear();

            foreach (SmartRow row in resultRows)
            {
                // Ends are inclusive, so 10:00:00 to 10:00:09 gives 10 seconds.
                row[Constants.Value] = (int)((DateTime)row[Constants.EndTime] - (DateTime)row[Constants.StartTime]).TotalSeconds + 1;

                foreach (string column in periodColumns)
                {
                    // Period-of-time grouping columns take the merged start, so each interval is
                    // grouped under the time at which it begins.
                    row[column] = row[Constants.StartTime];
                }

                data.Rows.Add(row);
            }
        }

        /// <summary>
        /// The first merge keys on the non-ACD grouped columns, presence type and user, which joins
        /// the same presence across groups. The results become pure-agent rows with no group, then
        /// are merged again by user without presence type, so that different presences are ranked
        /// against each other. The merged rows are appended to data, which keeps its per-group
        /// rows.
        /// </summary>
        private void CalculatePureAgentPresences(SmartTable data)
        {
            Logger.Log();

            // ----- pure AGENT presence calc

            List<string> columns = Template.GroupedColumns.Where(x => x.Element.Tag != ACDGROUP_TAG).Select(x => x.ColumnAlias).ToList();
            columns.Add(Constants.ICC.PresenceBasicType);
            columns.Add(Constants.ICC.UserId);

            List<SmartRow> resultRows = CheckIntersectedIntervals(data, columns.ToArray());

            SaveTableForDebug(data, "icc-1-presence-6-pure-agent-1");

            // ----- group presence calc

            SmartTable forSort = data.Clone();

            foreach (SmartRow row in resultRows)
            {
                row[Constants.ICC.PureAgent] = 1;
                row[Constants.ICC.GroupId] = DBNull.Value;

                foreach (ReportColumn rc in Template.ColumnsByQuery(QueryIndex))
                {
                    if (rc.Element.Tag == ACDGROUP_TAG)
                    {
                        // ACD group columns get a placeholder value so that pure-agent rows do not
                        // show a group.
                        row[rc.ColumnAlias] = "__n/a";
                    }
                }

                forSort.Rows.Add(row);
            }

            columns = Template.GroupedColumns.Where(x => x.Element.Tag != ACDGROUP_TAG).Select(x => x.ColumnAlias).ToList();
            columns.Add(Constants.ICC.UserId);

            List<SmartRow> intersectedRows = CheckIntersectedIntervals(forSort, columns.ToArray());

            data.Rows.AddRange(intersectedRows);

            SaveTableForDebug(data, "icc-1-presence-6-pure-agent-2");
        }

        /// <summary>
        /// Sorts by the key columns, then walks the rows and flushes the current run to
        /// ProcessIntersectedRows whenever any key differs from the previous row. For example, keys
        /// (u1,g1),(u1,g1),(u1,g2) give one merge of two rows and one of a single row. An empty
        /// table returns an empty list.
        /// </summary>
        private List<SmartRow> CheckIntersectedIntervals(SmartTable data, string[] columns)
        {
            data.Sort(string.Join(",", columns));

            object[] lastValues = new object[columns.Length];
            List<SmartRow> resultRows = new List<SmartRow>();
            List<SmartRow> checkedRows = new List<SmartRow>();

            for (int rowIndex = 0; rowIndex < data.Rows.Count; rowIndex++)
            {
                SmartRow row = data.Rows[rowIndex];

                bool different = false;

                if (rowIndex != 0)
                {
                    for (int colIndex = 0; colIndex < columns.Length; colIndex++)
                    {
                        // Object.Equals treats two DBNull values as equal, so rows with a null key
                        // still fall into one run.
                        if (!Object.Equals(lastValues[colIndex], row[columns[colIndex]]))
                        {
                            different = true;
                            break;
                        }
                    }
                }

                if (different)
                {
                    // AddRange enumerates the lazy result at once, which has to happen before the
                    // Clear below empties the list it reads.
                    resultRows.AddRange(ProcessIntersectedRows(checkedRows));
                    checkedRows.Clear();
                }

                checkedRows.Add(row);

                for (int colIndex = 0; colIndex < columns.Length; colIndex++)
                {
                    lastValues[colIndex] = row[columns[colIndex]];
                }
            }

            if (checkedRows.Count > 0)
                resultRows.AddRange(ProcessIntersectedRows(checkedRows));

            return resultRows;
        }

        /// <summary>
        /// Collects one interval collection per presence type and calls Conjunction on each. It
        /// then walks the types in BasicPresenceComparer order, subtracting each later type, except
        /// OnCall, from the types already kept, so a later type wins any overlapping time. Each
        /// remaining interval becomes a new row whose key values are copied from the run's first
        /// row.
        /// </summary>
        private IEnumerable<SmartRow> ProcessIntersectedRows(IEnumerable<SmartRow> intersectedRows)
        {
            Dictionary<BasicPresence, IntervalCollection> processedPresences = new Dictionary<BasicPresence, IntervalCollection>();

            Dictionary<BasicPresence, IntervalCollection> presences = new Dictionary<BasicPresence, IntervalCollection>();

            foreach (SmartRow row in intersectedRows)
            {
                BasicPresence presence = (BasicPresence)row.AsInt(Constants.ICC.PresenceBasicType);
                IntervalCollection intervals;

                if (!presences.TryGetValue(presence, out intervals))
                {
                    intervals = new IntervalCollection();
                    presences.Add(presence, intervals);
                }

                intervals.Add(new Interval(row.AsLong(Constants.PeriodStart), row.AsLong(Constants.PeriodEnd)));
            }

            foreach (KeyValuePair<BasicPresence, IntervalCollection> kv in presences)
            {
                kv.Value.Conjunction();
            }

            foreach (KeyValuePair<BasicPresence, IntervalCollection> kv in presences.OrderBy(x => x.Key, new BasicPresenceComparer()))
            {
                // Substract the intervals of each following presence, except OnCall, from the already processed ones.

                foreach (var processedPresence in processedPresences)
                {
                    if (kv.Key != BasicPresence.OnCall)
                        processedPresence.Value.SubstractIntervals(kv.Value);
                }

                processedPresences.Add(kv.Key, kv.Value.Clone()); // Clone() must be called here, not after SubstractIntervals().
            }

            // ----- Output calculated rows

            SmartRow prototype = intersectedRows.First();

            foreach (var buf in processedPresences)
            {
                foreach (Interval interval in buf.Value)
                {
                    SmartRow newRow = new SmartRow(prototype.Table);

                    newRow[Constants.ICC.PresenceBasicType] = (int)buf.Key;
                    newRow[Constants.StartTime] = new DateTime(interval.start);
                    newRow[Constants.EndTime] = new DateTime(interval.end);
                    newRow[Constants.ICC.UserId] = prototype[Constants.ICC.UserId];
                    newRow[Constants.ICC.GroupId] = prototype[Constants.ICC.GroupId];
                    newRow[Constants.NestedLevel] = 0;
                    // Inclusive seconds from ticks: an interval from 0 to 9 seconds gives 9 + 1 =
                    // 10.
                    newRow[Constants.Value] = (interval.end - interval.start) / TimeSpan.TicksPerSecond + 1;
                    newRow[Constants.PeriodStart] = interval.start;
                    newRow[Constants.PeriodEnd] = interval.end;
                    // In the second pure-agent merge the prototype already carries PureAgent 1, so
                    // every row produced there is marked as pure agent.
                    newRow[Constants.ICC.PureAgent] = prototype[Constants.ICC.PureAgent];

                    foreach (ReportColumn col in Template.ColumnsByQuery(QueryIndex))
                    {
                        newRow[col.ColumnAlias] = prototype[col.ColumnAlias];
                    }

                    yield return newRow;
                }
            }
        }

        private void InsertOnCallPresenceFromTalkTime()
        {
            Logger.Log();

            // Agent has OnCallPresence only if there is valid SYS_TALK_TIME data available (talk time > 0)
            // and agent is known. But agent can be unknown when he's not in user list, so that talk time is ignored.

            IEnumerable<SmartRow> rows = DataProcessor.Queries[0].RawData.Rows.Where<SmartRow>(
                r => r.AsInt(Constants.ICC.TalkTime) > 0 && !r.IsNull(Constants.ICC.UserId));

            foreach (SmartRow row in rows)
            {
                // A row needs a group other than -1, as the merges key on GroupId.
                if (!row.IsNull(Constants.ICC.GroupId) && row.AsInt(Constants.ICC.GroupId) != -1)
                {
                    SmartRow insertedRow = RawData.NewRow();
                    DateTime connectTime = (DateTime)row[Constants.ConnectTime];
                    // The end is inclusive, so a 30-second call from 10:00:00 ends at 10:00:29 and
                    // later counts as 30 seconds.
                    DateTime disconnectTime = connectTime.AddSeconds(row.AsInt(Constants.ICC.TalkTime) - 1);

                    insertedRow[Constants.ICC.PresenceBasicType] = (int)BasicPresence.OnCall;
                    insertedRow[Constants.ICC.UserId] = row[Constants.ICC.UserId];
                    insertedRow[Constants.ICC.GroupId] = row[Constants.ICC.GroupId];
                    insertedRow[Constants.StartTime] = connectTime;
                    insertedRow[Constants.EndTime] = disconnectTime;
                    insertedRow[Constants.PeriodStart] = connectTime.Ticks;
                    insertedRow[Constants.PeriodEnd] = disconnectTime.Ticks;

                    // Copies the grouped values from the talk-time row, so those aliases have to
                    // exist in the first query's rows as well.
                    foreach (ReportColumn column in Template.GroupedColumns)
                    {
                        insertedRow[column.ColumnAlias] = row[column.ColumnAlias];
                    }

                    RawData.Rows.Add(insertedRow);
                }
            }
        }

        /// <summary>
        /// Groups rows by every grouped column, day, group, user and pure-agent flag, and sums
        /// their seconds. For each group it inserts a LoggedOut row worth the time-frame period
        /// minus that sum. For example, a period of 86400 with 30000 seconds logged gives 56400.
        /// </summary>
        private void InsertOfflinePresence(SmartTable data)
        {
            Logger.Log();

            // In case of AGENT/GROUP presence and date report
            // we have to add rows where is no data for a users
            // duration is viewing_period - total_duration_of_the_all_available_presence_for_that_day
            List<string> columns = Template.GroupedColumns.Select(x => x.ColumnAlias).ToList();
            columns.Add(Constants.Date);
            columns.Add(Constants.ICC.GroupId);
            columns.Add(Constants.ICC.UserId);
            columns.Add(Constants.ICC.PureAgent);

            foreach (SmartRow row in data.Rows)
            {
                // Date has to be set before the sort below, because it is one of the sort and
                // group keys.
                row[Constants.Date] = ((DateTime)row[Constants.StartTime]).Date;
            }

            string[] allColumns = columns.ToArray();
            object[] lastValues = new object[allColumns.Length];
            long intervalDuration = TimeSliceHelper.GetTimeFramePeriod();
            long totalLoggedIn = 0;
            data.Sort(string.Join(",", allColumns));

            for (int rowIndex = 0; rowIndex < data.Rows.Count; rowIndex++)
            {
                SmartRow row = data.Rows[rowIndex];

                bool diff = false;

                // For the first row lastValues are all null, so diff is usually true; the rowIndex
                // check below keeps it from flushing an empty group.
                for (int colIndex = 0; colIndex < allColumns.Length; colIndex++)
                {
                    if (!Object.Equals(lastValues[colIndex], row[allColumns[colIndex]]))
                    {
                        diff = true;
                        break;
                    }
                }

                if (diff && rowIndex != 0)
                {
                    // new user
                    CreateOfflineRow(data, allColumns, lastValues, totalLoggedIn, intervalDuration, rowIndex);
                    // The insertion shifts the current row one place down, so rowIndex is moved
                    // forward to keep the next iteration on the row that follows.
                    rowIndex++;
                    totalLoggedIn = 0;
                }

                // OnCall intervals are never subtracted from other presences while merging, so
                // counting them could count the same seconds twice.
                if (row.AsInt(Constants.ICC.PresenceBasicType) != (int)BasicPresence.OnCall)
                {
                    totalLoggedIn += row.AsInt(Constants.Value);
                }

                for (int colIndex = 0; colIndex < allColumns.Length; colIndex++)
                {
                    lastValues[colIndex] = row[allColumns[colIndex]];
                }
            }

            // Flushes the last group after the loop; an empty table gets no offline row.
            if (data.Rows.Count > 0)
            {
                // last user
                CreateOfflineRow(data, allColumns, lastValues, totalLoggedIn, intervalDuration, data.Rows.Count);
            }
        }

        private static void CreateOfflineRow(SmartTable dtPresencesRaw, string[] columns, object[] lastValues, long totalLoggedIn, long intervalDuration, int rowIndex)
        {
            long available = intervalDuration - totalLoggedIn;

            // Only the key columns, Value and the presence type are set, and the time columns stay
            // unset.
            SmartRow newRow = dtPresencesRaw.NewRow();

            for (int colIndex = 0; colIndex < columns.Length; colIndex++)
            {
                newRow[columns[colIndex]] = lastValues[colIndex];
            }

            newRow[Constants.Value] = available;
            newRow[Constants.ICC.PresenceBasicType] = (int)BasicPresence.LoggedOut;

            dtPresencesRaw.Rows.InsertAt(newRow, rowIndex - 1);
        }

        internal override string[] GetSystemColumnsToCalc()
        {
            // Returns no extra system columns to calculate for this query.
            return new string[0];
        }
    }
}
