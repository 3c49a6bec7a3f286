/*
 * Builds the detail, master and optional chart tables of a CDR report from the rows read through
 * one data adapter. ProcessData runs a fixed pipeline. Multi-value fields are expanded into extra
 * rows and system columns are added. A call summary row is inserted ahead of each call's session
 * rows, and the rows are then grouped and pruned. Finally, per-group footer rows are aggregated
 * into a master table. Summary rows are told apart later by SESSIONID 0 and SYS_ROWTYPE 1, so
 * every step after SummarizeCalls depends on that marking and on each call's rows staying
 * consecutive. The nested helper classes hold per-call state during the single pass of
 * SummarizeCalls, and the footer dictionary built for the master table is stored on the engine's
 * report producer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Common;
using System.Diagnostics;
using System.Data;
using Cyronex.Utils;
using MXreport;
using Cyronex.Utils.Logger;

namespace MXreport.ReportEngines.CDR
{
    class CDRDataProcessor : AbstractReportDataProcessor
    {
        #region Local Types

        /// <summary>
        /// Tracks transfer chains across the session rows of one call and writes a MergeStatus into
        /// SYS_MERGE_STATUS. The state moves None, FirstMerge, LastMerge, MergeResult, and it must
        /// be reset by CheckMergeStatus at each call boundary.
        /// </summary>
        private class SessionMergeStatusProcessing
        {
            SmartTable t;
            long mergeResultSessionId;
            MergeStatus mergeStatus;

            public SessionMergeStatusProcessing(SmartTable t)
            {
                this.t = t;
            }

            /// <summary>
            /// Closes one call: if the chain stopped at FirstMerge or LastMerge, every row from
            /// rowStart to rowEnd is reset to None, so only chains that reached MergeResult keep
            /// their marks. With rowStart greater than rowEnd (first call, no sessions yet) the
            /// loop does nothing.
            /// </summary>
            public void CheckMergeStatus(int rowStart, int rowEnd)
            {
                if (mergeStatus != MergeStatus.None && mergeStatus != MergeStatus.MergeResult)
                {
                    for (int i = rowStart; i <= rowEnd; i++)
                        t.Rows[i]["SYS_MERGE_STATUS"] = MergeStatus.None;
                }

                mergeStatus = MergeStatus.None;
                mergeResultSessionId = 0;
            }

            /// <summary>
            /// Example chain: session A ends with code 3 and SESSIONIDTRANSFEREDTO 77 (FirstMerge,
            /// target 77); session B ends with code 3 (LastMerge); session 77 ends otherwise
            /// (MergeResult). Rows whose TERMINATIONREASONCODE is DBNull are left untouched.
            /// </summary>
            public void SetMergeStatus(int rowIndex)
            {
                if (!(t.Rows[rowIndex]["TERMINATIONREASONCODE"] is DBNull))
                {
                    // The unboxing cast requires the column to hold Int16 values; any other boxed
                    // type throws.
                    if ((short)t.Rows[rowIndex]["TERMINATIONREASONCODE"] == 3) // SessionTransfered
                    {
                        if (mergeStatus == MergeStatus.None)
                        {
                            if (!(t.Rows[rowIndex]["SESSIONIDTRANSFEREDTO"] is DBNull))
                            {
                                // transfered to
                                mergeStatus = MergeStatus.FirstMerge;
                                // The remembered target is compared later against SESSIONID of a
                                // non-transfer row to close the chain.
                                mergeResultSessionId = (long)t.Rows[rowIndex]["SESSIONIDTRANSFEREDTO"];
                            }
                        }
                        else if (mergeStatus == MergeStatus.FirstMerge)
                            mergeStatus = MergeStatus.LastMerge; // transfered from
                    }
                    else if (mergeStatus == MergeStatus.LastMerge)
                    {
                        if (mergeResultSessionId == (long)t.Rows[rowIndex]["SESSIONID"])
                            mergeStatus = MergeStatus.MergeResult;
                    }

                    // Written for each row with a reason code, so every session in a chain carries
                    // the state reached at that row.
                    t.Rows[rowIndex]["SYS_MERGE_STATUS"] = mergeStatus;
                }
            }
        }

        /// <summary>
        /// Blanks values of HideDuplicates columns in session rows when they repeat the previous
        /// non-blanked value of the same call.
        /// </summary>
        private class DuplicateValuesProcessing
        {
            IEnumerable<String> columnsToHideDuplicates;
            SmartRow lastValues;
            SmartTable t;

            public DuplicateValuesProcessing(ReportTemplate template, SmartTable t)
            {
                this.t = t;
                // The LINQ query is deferred, so it is re-evaluated over PlainColumns on each
                // SessionProcessing call.
                this.columnsToHideDuplicates = template.PlainColumns.Where(c => c.HideDuplicates)
                    .Select(c => c.ColumnAlias);
            }

            /// <summary>
            /// Called with the index of a call's first session before the summary row is inserted,
            /// so that session's values become the comparison baseline and the first session itself
            /// is never blanked.
            /// </summary>
            public void CallSummaryRowInit(int rowIndex)
            {
                lastValues = t.NewRow();
                // import the column values of the first session
                lastValues.ItemList = t.Rows[rowIndex].ItemList;
            }

            /// <summary>
            /// For a column with values "X", "X", "Y", "Y" across four sessions, the second and
            /// fourth become DBNull. The baseline keeps the last value that differed, so a blanked
            /// row does not move it.
            /// </summary>
            public void SessionProcessing(int rowIndex)
            {
                foreach (string c in columnsToHideDuplicates)
                {
                    if (Arith.ObjectEquals(lastValues[c], t.Rows[rowIndex][c]))
                        t.Rows[rowIndex][c] = DBNull.Value;
                    else
                        // set last values _after_
                        // just in case we have columns with CSF processing will process
                        // which has dependency on other columns in the same row.
                        lastValues[c] = t.Rows[rowIndex][c];
                }
            }
        }

        /// <summary>
        /// Feeds each session row of a call into the per-column CSF objects and writes their
        /// running result into the call summary row.
        /// </summary>
        private class CallEvaluator
        {
            SmartTable t;
            ReportTemplate template;
            List<ReportColumn> defaultColumnsToEval;
            List<ReportColumn> columnsToEval = new List<ReportColumn>();

            public CallEvaluator(ReportTemplate template, SmartTable t)
            {
                this.t = t;
                this.template = template;

                defaultColumnsToEval = GetColumnsForCallSummaryEvaluation();
            }

            /// <summary>
            /// Keeps only plain columns whose element has neither a SessionElement nor a
            /// CallElement; iterating backwards keeps RemoveAt from skipping entries.
            /// </summary>
            private List<ReportColumn> GetColumnsForCallSummaryEvaluation()
            {
                List<ReportColumn> columnsToEval = new List<ReportColumn>();
                columnsToEval.AddRange(template.PlainColumns);
                for (int i = columnsToEval.Count - 1; i >= 0; i--)
                {
                    if (columnsToEval[i].Element.SessionElement != null || columnsToEval[i].Element.CallElement != null)
                        columnsToEval.RemoveAt(i);
                }

                return columnsToEval;
            }

            /// <summary>
            /// Must run before the first session of each call: it restores the full column list and
            /// resets each column's CSF state, since the same ReportColumn objects are reused for
            /// every call.
            /// </summary>
            public void CallSummaryRowInit()
            {
                columnsToEval.Clear();
                columnsToEval.AddRange(defaultColumnsToEval);
                foreach (var c in columnsToEval)
                    c.CSF.Init();
            }

            /// <summary>
            /// Only columns still in the list get Fini, so a column that reported finished during
            /// the call keeps the last value Eval produced. The result is written back only when
            /// Fini returns true.
            /// </summary>
            public void CallSummaryRowFini(SmartRow callSummaryRow, int sessionCount)
            {
                if (callSummaryRow != null)
                {
                    foreach (var c in columnsToEval)
                    {
                        object o = callSummaryRow[c.ColumnAlias];
                        if (c.CSF.Fini(ref o, sessionCount))
                            callSummaryRow[c.ColumnAlias] = o;
                    }
                }
            }

            /// <summary>
            /// Iterates backwards so a finished column can be removed without skipping the next
            /// one. The duplicate flag marks a session with the same SESSIONID as the previous row.
            /// </summary>
            public void SessionProcessing(SmartRow callSummaryRow, int rowIndex, bool duplicate)
            {
                for (int i = columnsToEval.Count - 1; i >= 0; i--)
                {
                    ReportColumn c = columnsToEval[i];
                    object o = t.Rows[rowIndex][c.ColumnAlias];
                    bool finished = c.CSF.Eval(t.Rows[rowIndex], ref o, duplicate);

                    callSummaryRow[c.ColumnAlias] = o;

                    // If column processing was finished, remove
                    // column from evaluating loop
                    if (finished)
                        columnsToEval.Remove(c);
                }
            }
        }

        /// <summary>
        /// State for one open grouping level while building the master table. Index is the nesting
        /// level, where 0 is the super total. MasterId is the master row this group aggregates
        /// into. LastValue is the group key, and ProcessedIds holds the CALLIDs already counted.
        /// </summary>
        protected class GroupInfo
        {
            public object LastValue;
            public bool IgnoreCurrentRow;
            public int MasterId = -1;
            public List<long> ProcessedIds = new List<long>();
            public int Index = -1;

            public GroupInfo()
            {
            }

            public GroupInfo(object lastValue, int footerRowIndex, int index)
            {
                LastValue = lastValue;
                MasterId = footerRowIndex;
                Index = index;
            }

            /// <summary>
            /// IgnoreCurrentRow follows the result of ListUtils.Add, and it stays as set until the
            /// next summary row. AggregateRow therefore skips that summary row and its sessions for
            /// this group whenever the add reports false.
            /// </summary>
            public void AddProcessedId(long id)
            {
                IgnoreCurrentRow = !ListUtils.Add(ProcessedIds, id, true);
            }
        }

        #endregion // Local Types

        #region Properties
        /// <summary>
        /// Hides the base property with an "as" cast, so it yields null when the base template is
        /// not a CDRReportTemplate.
        /// </summary>
        new CDRReportTemplate Template { get { return base.Template as CDRReportTemplate; } }
        #endregion // Properties

        #region Data
        /// <summary>
        /// Map from a summary column name to its source column, filled in SummarizeCalls and read
        /// by CreateCallSummaryRow, so summary rows may only be created after it is set.
        /// </summary>
        Dictionary<string, string> aggregateColumnsSubstitution;

        /// <summary>
        /// The footer dictionary lives on the engine's CDRReportViewProducer rather than in this
        /// processor; the cast throws if the producer is another type.
        /// </summary>
        private Dictionary<AggregateFunction, ReportColumn> footers
        {
            get { return ((CDRReportViewProducer)Engine.ReportProducer).Footers; }
            set { ((CDRReportViewProducer)Engine.ReportProducer).Footers = value; }
        }

        /// <summary>
        /// SERVICE_TYPE values treated as ACD groups by SkipTillTheCallHitTheGroup.
        /// </summary>
        private int[] ACDGroupTypeIds = new int[] { 3, 9, 10 };

        #endregion // Data

        #region Methods

        /// <summary>
        /// Returns false without touching the data set when the license check fails. Otherwise it
        /// replaces all tables in DataSet with "detail", "master" and, when charting is enabled and
        /// verified, "chart".
        /// </summary>
        public override bool ProcessData(DbDataAdapter[] dataAdapter)
        {
            if (!Engine.VerifyLicense())
            {
                return false;
            }

            DataSet.Tables.Clear();

            // Only the first adapter is read; the assert documents that exactly one is expected.
            Debug.Assert(dataAdapter.Length == 1);

            SmartTable detail = OpenSmartTable(dataAdapter[0]);
            detail.ProcessTableAfterOpen();

            SaveTableForDebug(detail, "cdr-0", dataAdapter[0], true);

            // Passed by ref because expansion replaces the table object with a new one.
            ProcessMultipleValuesElements(ref detail);

            // Delete empty CAD values
            ProcessCADEmptyValues(detail);

            // Add report system columns
            AddSystemColumns(detail);

            // Runs before SummarizeCalls, so it sees only session rows and the removed rows never
            // feed a summary.
            if (Template.SkipTillTheCallHitTheGroup)
                SkipTillTheCallHitTheGroup(detail);

            // Sum call and session values
            SummarizeCalls(detail);

            // Fetch data for formatting
            FormatFields(Template, detail, false, true);

            // Runs after SummarizeCalls because CheckEmptyValueGroups finds call boundaries by
            // SESSIONID 0; the table is replaced by the joined one.
            ApplyGrouping(ref detail);

            // remove duplicated rows
            detail.RemoveSequentialDuplicatedRows("SESSIONID");

            // Session counts are recomputed from the rows that remain after grouping and duplicate
            // removal, overwriting the values SummarizeCalls wrote.
            UpdateSessionNum(detail);

            // Requires SYS_ROWTYPE and the G_ grouping columns already present in the detail rows.
            SmartTable masterTable = CreateMasterTable(detail);
            FormatFields(Template, masterTable, false, true);

            SaveTableForDebug(masterTable, "cdr-0-master", null, true);
            SaveTableForDebug(detail, "cdr-0-finished", null, true);

            SmartTable chart = null;
            // ReportViews is a flag set, so the mask test checks for the Chart bit.
            if ((Template.ReportViews & ReportView.Chart) > 0
                && Template.Chart.Verified())
            {
                chart = CreateChartSmartTable(masterTable);
            }

            // The table names are the keys under which later stages look the tables up.
            AddTableToDataSet(detail, "detail", true);
            AddTableToDataSet(masterTable, "master", true);
            if (chart != null)
                AddTableToDataSet(chart, "chart", true);

            return true;
        }

        /// <summary>
        /// Deletes empty CAD values
        /// </summary>
        /// <param name="detail"></param>
        private void ProcessCADEmptyValues(SmartTable detail)
        {
            // collection with all CAD_* fields of the report
            List<string> cadColumns = Template.AllColumns.Where(x => x.Element.Name.StartsWith("CAD_"))
                .Select(x => x.ColumnAlias).ToList();

            // Any CAD_ column whose value is exactly the one-character string '\x0001' is replaced
            // by DBNull; other values and non-string values are kept.
            foreach (string cadCol in cadColumns)
            {
                foreach (SmartRow row in detail.Rows)
                {
                    if (row[cadCol] is string && ((string)row[cadCol]).Equals('\x0001'.ToString()))
                        row[cadCol] = System.DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Sorts by the grouping fields, builds a distinct copy of the grouping values with columns
        /// renamed with a G_ prefix and joins it back by CALLID. The detail rows then carry both
        /// their own values and their call's G_ grouping values.
        /// </summary>
        private void ApplyGrouping(ref SmartTable detail)
        {
            detail.Sort(Template.GroupedColumns.GetFields() + ",SESSIONID");

            // Store grouping columns in the special table
            SmartTable temp = detail.Copy();
            // The join below uses G_CALLID from this copy, so a CALLID column must remain in it
            // after Distinct.
            temp.Distinct(Template.GroupedColumns.GetFields());
            // Renaming prevents the copied columns from clashing with the detail columns they are
            // joined to.
            foreach (DataColumn column in temp.Columns)
                column.ColumnName = "G_" + column.ColumnName;
            // Add grouping values to the detail table
            detail = SmartTable.JoinTable(temp, detail, "G_CALLID", "CALLID");
            // SESSIONID is the last sort key so that, within equal group values, the summary row
            // with SESSIONID 0 sorts before its sessions.
            detail.Sort(Template.GroupedColumns.GetFields("G_") + ",SESSIONID");

            temp = null;

            // Removes calls whose grouping values are only partly empty.
            CheckEmptyValueGroups(detail);
        }

        /// <summary>
        /// Treats null, DBNull and the empty string as empty; whitespace counts as a value.
        /// </summary>
        private bool IsEmptyValue(object o)
        {
            return o == null || o is DBNull || (o is string && string.IsNullOrEmpty(((string)o)));
        }

        /// <summary>
        /// Returns true when, for some grouping column, the call's first row is empty at column
        /// position i while at least one row of the call holds a value under that column's alias.
        /// An empty list returns false, which covers the first summary row of the table.
        /// </summary>
        private bool NeedToRemoveCallFromGroup(List<SmartRow> callRows)
        {
            if (callRows.Count == 0)
                return false;

            bool[] rowIsNotEmpty = new bool[Template.GroupedColumns.Count];
            for (int i = 0; i < rowIsNotEmpty.Length; i++)
                rowIsNotEmpty[i] = false;

            foreach (SmartRow r in callRows)
            {
                for (int i = 0; i < Template.GroupedColumns.Count; i++)
                {
                    if (!IsEmptyValue(r[Template.GroupedColumns[i].ColumnAlias]))
                        rowIsNotEmpty[i] = true; // enumeration element is not empty
                }
            }

            for (int i = 0; i < Template.GroupedColumns.Count; i++)
            {
                // Reads by column position, not by alias, so it depends on the column order of the
                // joined table.
                if (IsEmptyValue(callRows[0][i]) // value is empty
                    && rowIsNotEmpty[i]) // but there is at least one member of the group which has a value
                {
                    return true; // not all grouping elements are empty - must remove call from group
                }
            }

            return false; // if all elements are not empty - no need to remove group
        }

        /// <summary>
        /// Collects each call's rows, from a SESSIONID 0 row up to the next one, and removes the
        /// whole call when NeedToRemoveCallFromGroup says so. Removal happens after the walk so the
        /// enumeration is not changed while it runs.
        /// </summary>
        private void CheckEmptyValueGroups(SmartTable detail)
        {
            if (detail.Rows.Count == 0)
                return;

            List<SmartRow> rowsToRemove = new List<SmartRow>();
            List<SmartRow> callRows = new List<SmartRow>();
            foreach (SmartRow row in detail.Rows)
            {
                long callId = (long)row["CALLID"];
                long sessionId = (long)row["SESSIONID"];

                if (sessionId == 0) // this is a callsignal row
                {
                    if (NeedToRemoveCallFromGroup(callRows))
                        rowsToRemove.AddRange(callRows);
                    callRows.Clear();
                }

                callRows.Add(row);
            }

            // The last call has no following summary row to close it, so it is checked here.
            if (NeedToRemoveCallFromGroup(callRows))
                rowsToRemove.AddRange(callRows);

            foreach (var r in rowsToRemove)
                detail.Rows.Remove(r);
        }

        /// <summary>
        /// Drops any row that has a DBNull or empty-string value in any column; walking from the
        /// end keeps RemoveAt from shifting unvisited rows.
        /// </summary>
        private void RemoveRowsWithEmptyValues(SmartTable t)
        {
            for (int rowIndex = t.Rows.Count - 1; rowIndex >= 0; rowIndex--)
            {
                for (int colIdx = 0; colIdx < t.Columns.Count; colIdx++)
                {
                    if (t.Rows[rowIndex][colIdx] is DBNull
                        || t.Rows[rowIndex][colIdx] is string && String.IsNullOrEmpty((string)t.Rows[rowIndex][colIdx]))
                    {
                        t.Rows.RemoveAt(rowIndex);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// SYS_ROWTYPE is 1 for call summary rows and 0 for sessions; the other columns are filled
        /// by SummarizeCalls, UpdateSessionNum and CreateMasterTable.
        /// </summary>
        private static void AddSystemColumns(SmartTable detail)
        {
            detail.Columns.Add(new DataColumn("SYS_ROWTYPE", typeof(int)));
            detail.Columns.Add(new DataColumn("SYS_SESSION_NUM", typeof(int)));
            detail.Columns.Add(new DataColumn("SYS_LEVEL", typeof(int)));
            detail.Columns.Add(new DataColumn("SYS_FOOTERLABEL", typeof(string)));
            detail.Columns.Add(new DataColumn("SYS_MASTER_ID", typeof(int)));
            detail.Columns.Add(new DataColumn("SYS_MERGE_STATUS", typeof(MergeStatus)));
        }

        /// <summary>
        /// Each multi-value column is expanded in turn, so two such columns with 2 and 3 values
        /// produce 6 rows from one row when all values are non-empty.
        /// </summary>
        private void ProcessMultipleValuesElements(ref SmartTable t)
        {
            foreach (string col in Template.AllColumns.Where(x => x.Element.MultipleValues).Select(x => x.ColumnAlias))
                ProcessMultipleValuesField(ref t, col);
        }

        /// <summary>
        /// Splits on commas that lie outside double quotes: "a,\"b,c\"" yields the pieces a and
        /// "b,c", which are then trimmed and passed through TrimMatchingQuotes. The inQuotes flag
        /// is captured by the lambda and flips on each quote character.
        /// </summary>
        string[] SplitValues(string values)
        {
            bool inQuotes = false;
            return values.Split(c =>
            {
                if (c == '"') inQuotes = !inQuotes;
                return !inQuotes && c == ',';
            }).Select(arg => arg.Trim().TrimMatchingQuotes('\"')).ToArray();
        }

        /// <summary>
        /// Replaces t with a copy in which each row is repeated once per value of the field. On a
        /// non-string column it logs an error and leaves t unchanged.
        /// </summary>
        private void ProcessMultipleValuesField(ref SmartTable t, string field)
        {
            long blockHandle = Logger.StartBlock();

            // Only 'string' can have "multiple values:" attribute
            if (t.Columns[field].DataType != typeof(string))
            {
                Logger.Error("Wrong DataType: " + t.Columns[field].DataType.ToString() + " for field " + field);
                return;
            }

            SmartTable result = t.Clone();
            HashSet<string> userIds = Template.GetSpecifiedUserIds();
            foreach (SmartRow row in t.Rows)
            {
                // A DBNull field is treated as an empty string.
                string[] values = SplitValues(row[field] as string ?? String.Empty);

                // For a two-part value, the first part is tied to the caller and the second to the
                // recipient; a part is cleared when that user is not among the template's
                // specified user IDs.
                if (field == "SPECIFIED_PARTICIPANTS_FOR_GROUPING" && values.Length == 2) // 'all' case or mix case returns  ', ' 
                {
                    // clear value if user is not specified 
                    if (!userIds.Contains(row["CALLER_USER_ID"].ToString()))
                        values[0] = "";
                    if (!userIds.Contains(row["RECIPIENT_USER_ID"].ToString()))
                        values[1] = "";
                }

                for (int i = 0; i < values.Length; i++)
                {
                    // The first value always yields a row, even when empty, so no source row is
                    // lost. Later values yield rows only when non-empty, so "A, , B" gives rows A
                    // and B.
                    if (i == 0 || !String.IsNullOrEmpty(values[i]))
                    {
                        // duplicate SmartRow (multiple values will be expanded into the table rows)
                        result.Rows.Add(row.ItemList);
                        result.Rows.Last()[field] = values[i];
                    }
                }
            }

            // The ref parameter hands the expanded table back to the caller.
            t = result;

            Logger.DoneBlock(blockHandle);
        }


        /// <summary>
        /// Writes into each summary row the number of rows that follow it up to the next summary
        /// row. For rows 0, s, s, 0, s it sets the first summary to 2 and the second to 1, because
        /// the last row is counted through the "last ? 1 : 0" term. Session rows are not changed
        /// here.
        /// </summary>
        private void UpdateSessionNum(SmartTable t)
        {
            long sessionCount = 0;
            int callSummaryRowIndex = -1;

            for (int i = 0; i < t.Rows.Count; i++)
            {
                var row = t.Rows[i];
                bool last = (i == t.Rows.Count - 1);

                if ((long)row["SESSIONID"] == 0 || last)
                {
                    if (callSummaryRowIndex != -1)
                    {
                        t.Rows[callSummaryRowIndex]["SYS_SESSION_NUM"] = sessionCount + (last ? 1 : 0);
                        sessionCount = 0;
                    }

                    callSummaryRowIndex = i;
                }
                else
                    sessionCount++;
            }
        }

        /// <summary>
        /// If the first session of some Call doesn't hit any group of ACD queue the call will be removed from the report entirely
        /// </summary>
        /// <param name="table"></param>
        private void SkipTillTheCallHitTheGroup(SmartTable table)
        {
            long curCall = -1;
            bool hitTheAcdGroup = false;

            // Within each run of equal CALLID, rows are removed until one has a SERVICE_TYPE in
            // ACDGroupTypeIds; that row and all later rows of the call are kept. For types 1, 9, 1
            // only the first row is removed, and a missing SERVICE_TYPE falls back to -1, which
            // never matches.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (table.Rows[i].AsLong("CALLID") != curCall)
                {
                    curCall = table.Rows[i].AsLong("CALLID");
                    hitTheAcdGroup = false;
                }

                hitTheAcdGroup |= ACDGroupTypeIds.Contains(table.Rows[i].AsInt("SERVICE_TYPE", -1));

                // Decrementing i makes the loop revisit the index that now holds the next row.
                if (!hitTheAcdGroup)
                    table.Rows.RemoveAt(i--);
            }
        }

        /// <summary>
        /// Builds one chart point per master row at the level of the chart's X column. XValue is
        /// the row's display value and YValue is the chosen aggregate converted to double.
        /// </summary>
        private SmartTable CreateChartSmartTable(SmartTable master)
        {
            var ch = new SmartTable();
            ch.Columns.Add(new DataColumn("XValue", typeof(string)));
            ch.Columns.Add(new DataColumn("YValue", typeof(double)));

            // Grouping levels are numbered from 1 because level 0 is the super total, so an X
            // column that is the second grouping column selects rows with SYS_LEVEL 2.
            foreach (var callRow in master.Rows.Where(r => r.AsInt("SYS_LEVEL") == Template.GroupedColumns.IndexOf(Template.Chart.ColumnX) + 1))
            {
                var r = ch.NewRow();
                r["XValue"] = callRow[Template.Chart.ColumnX.DisplayColumnAlias].ToString();
                var v = callRow[Template.Chart.AggregateY.DecorateSummaryColumnName(Template.Chart.ColumnY.CallSummaryColumnAlias)];
                // A TimeSpan is charted as total seconds; numeric types are widened to double, and
                // any other type leaves YValue unset.
                if (v.GetType() == typeof(TimeSpan))
                    r["YValue"] = ((TimeSpan)v).TotalSeconds;
                else if (v.GetType() == typeof(int))
                    r["YValue"] = (double)(int)v;
                else if (v.GetType() == typeof(long))
                    r["YValue"] = (double)(long)v;
                else if (v.GetType() == typeof(float))
                    r["YValue"] = (double)(float)v;
                else if (v.GetType() == typeof(short))
                    r["YValue"] = (double)(short)v;
                else if (v.GetType() == typeof(double))
                    r["YValue"] = v;
                ch.Rows.Add(r);
            }

            return ch;
        }

        /// <summary>
        /// Single pass that inserts a summary row before the first session of each call and fills
        /// it from the call's sessions. At each change of CALLID the previous call is closed with
        /// CheckMergeStatus, CallSummaryRowFini and its session count, and the helpers are reset
        /// before the new call starts.
        /// </summary>
        private void SummarizeCalls(SmartTable t)
        {
            Logger.Info("Calculating call summary row");

            // An empty table returns before the substitution map is built.
            if (t.Rows.Count == 0)
                return;

            aggregateColumnsSubstitution = Template.PlainColumns.GetAggregateSubstitutionColumns();

            long callId = 0;
            long sessionId = 0;

            SmartRow callSummaryRow = null;
            int sessionCount = 0;
            SessionMergeStatusProcessing mergeStatusProcessing = new SessionMergeStatusProcessing(t);
            CallEvaluator callEvaluator = new CallEvaluator(Template, t);
            DuplicateValuesProcessing duplicateValuesProcessing = new DuplicateValuesProcessing(Template, t);

            for (int i = 0; i < t.Rows.Count; i++)
            {
                bool duplicate = false;

                // callId starts at 0, so the first row of the table opens a call unless its CALLID
                // equals 0.
                if (!Arith.ObjectEquals(callId, t.Rows[i]["CALLID"]))
                {
                    // current row is the first session
                    mergeStatusProcessing.CheckMergeStatus(i - sessionCount, i - 1);

                    if (callSummaryRow != null)
                    {
                        callEvaluator.CallSummaryRowFini(callSummaryRow, sessionCount);
                        callSummaryRow["SYS_SESSION_NUM"] = sessionCount;
                    }

                    callEvaluator.CallSummaryRowInit();
                    duplicateValuesProcessing.CallSummaryRowInit(i);

                    // add call summary row before the first session
                    callSummaryRow = CreateCallSummaryRow(t, i);
                    // After insertion, i is incremented so it points again at the session row that
                    // opened the call, and the rest of the loop body processes that session.
                    t.Rows.InsertAt(callSummaryRow, i++);
                    callId = (long)(t.Rows[i]["CALLID"]);
                    sessionCount = 1;
                }
                else
                {
                    // Only sessions after the first go through duplicate hiding; a session with
                    // the same SESSIONID as the previous row is flagged as a duplicate for the CSF
                    // evaluation.
                    if (sessionCount > 0)
                    {
                        duplicateValuesProcessing.SessionProcessing(i);
                        if (Arith.ObjectEquals(sessionId, t.Rows[i]["SESSIONID"]))
                            duplicate = true;
                    }

                    sessionCount++;
                }

                sessionId = (long)(t.Rows[i]["SESSIONID"]);
                // sessionId is captured before evaluation so the next row can be compared with it.
                callEvaluator.SessionProcessing(callSummaryRow, i, duplicate);
                mergeStatusProcessing.SetMergeStatus(i);

                t.Rows[i]["SYS_SESSION_NUM"] = sessionCount;
                t.Rows[i]["SYS_ROWTYPE"] = 0;
            }

            // The last call has no following CALLID change, so it is closed after the loop with
            // the same three steps.
            mergeStatusProcessing.CheckMergeStatus(t.Rows.Count - sessionCount, t.Rows.Count - 1);   // check the very last call
            callEvaluator.CallSummaryRowFini(callSummaryRow, sessionCount);
            callSummaryRow["SYS_SESSION_NUM"] = sessionCount;
        }

        /// <summary>
        /// The summary row starts as a copy of the call's first session, gets SESSIONID 0 and
        /// SYS_ROWTYPE 1, and then takes values from source columns named in
        /// aggregateColumnsSubstitution. A mapped source column absent from the table is ignored.
        /// </summary>
        private SmartRow CreateCallSummaryRow(SmartTable t, int rowIndex)
        {
            var r = t.NewRow();
            r.ItemList = t.Rows[rowIndex].ItemList;
            r["SESSIONID"] = 0;
            r["SYS_ROWTYPE"] = 1;

            foreach (DataColumn column in t.Columns)
            {
                string sourceColumn;
                if (aggregateColumnsSubstitution.TryGetValue(column.ColumnName, out sourceColumn))
                {
                    int sourceIndex = t.Columns.IndexOf(sourceColumn);
                    if (sourceIndex != -1)
                        r[column] = r[sourceIndex];
                }
            }

            return r;
        }

        /// <summary>
        /// Same filter as CallEvaluator.GetColumnsForCallSummaryEvaluation, applied to this
        /// processor's Template.
        /// </summary>
        private List<ReportColumn> GetColumnsForCallSummaryEvaluation()
        {
            List<ReportColumn> columnsToEval = new List<ReportColumn>();
            columnsToEval.AddRange(Template.PlainColumns);
            for (int i = columnsToEval.Count - 1; i >= 0; i--)
            {
                if (columnsToEval[i].Element.SessionElement != null || columnsToEval[i].Element.CallElement != null)
                    columnsToEval.RemoveAt(i);
            }

            return columnsToEval;
        }

        /// <summary>
        /// Static form of the CallEvaluator finishing step that also sets SYS_SESSION_NUM; nothing
        /// happens when the row is null.
        /// </summary>
        private static void SetCallSummaryRowValues(SmartRow callSummaryRow, List<ReportColumn> currentCallSumEval, int sessionCount)
        {
            if (callSummaryRow != null)
            {
                callSummaryRow["SYS_SESSION_NUM"] = sessionCount;
                foreach (var c in currentCallSumEval)
                {
                    object o = callSummaryRow[c.ColumnAlias];
                    if (c.CSF.Fini(ref o, sessionCount))
                        callSummaryRow[c.ColumnAlias] = o;
                }
            }
        }

        /// <summary>
        /// Static form of SessionMergeStatusProcessing.CheckMergeStatus, with the state passed in
        /// by the caller and not reset here.
        /// </summary>
        private static void CheckMergeStatus(SmartTable t, int rowStart, int rowEnd, MergeStatus mergeStatus)
        {
            if (mergeStatus != MergeStatus.None && mergeStatus != MergeStatus.MergeResult)
            {
                for (int i = rowStart; i <= rowEnd; i++)
                    t.Rows[i]["SYS_MERGE_STATUS"] = MergeStatus.None;
            }
        }

        /// <summary>
        /// Static form of SessionMergeStatusProcessing.SetMergeStatus; the ref parameters carry the
        /// chain state between calls for one call's sessions.
        /// </summary>
        private static void SetMergeStatus(SmartTable t, int rowIndex, ref long mergeResultSessionId, ref MergeStatus mergeStatus)
        {
            if (!(t.Rows[rowIndex]["TERMINATIONREASONCODE"] is DBNull))
            {
                if ((short)t.Rows[rowIndex]["TERMINATIONREASONCODE"] == 3) // SessionTransfered
                {
                    if (mergeStatus == MergeStatus.None)
                    {
                        if (!(t.Rows[rowIndex]["SESSIONIDTRANSFEREDTO"] is System.DBNull))
                        {
                            // transfered to
                            mergeStatus = MergeStatus.FirstMerge;
                            mergeResultSessionId = (long)t.Rows[rowIndex]["SESSIONIDTRANSFEREDTO"];
                        }
                    }
                    else if (mergeStatus == MergeStatus.FirstMerge)
                        mergeStatus = MergeStatus.LastMerge; // transfered from
                }
                else if (mergeStatus == MergeStatus.LastMerge)
                {
                    if (mergeResultSessionId == (long)t.Rows[rowIndex]["SESSIONID"])
                        mergeStatus = MergeStatus.MergeResult;
                }

                t.Rows[rowIndex]["SYS_MERGE_STATUS"] = mergeStatus;
            }
        }

        /// <summary>
        /// Widens 16- and 32-bit integer types to their 64-bit counterparts of the same signedness;
        /// other types pass through. Master aggregate columns use it so sums over many rows are
        /// held in 64 bits.
        /// </summary>
        Type ExpandIntTypeToInt64(Type t)
        {
            if (t == typeof(System.Int16) || t == typeof(System.Int32))
                return typeof(System.Int64);
            if (t == typeof(System.UInt16) || t == typeof(System.UInt32))
                return typeof(System.UInt64);
            return t;
        }

        /// <summary>
        /// Walks the detail rows with a stack of open groups whose bottom entry is the super total.
        /// At each summary row it closes groups whose key changed, opens new ones down to the
        /// deepest grouping level, and registers the call. Summary and session rows are then
        /// aggregated into every open group, and each detail row records its innermost group's
        /// master row in SYS_MASTER_ID.
        /// </summary>
        private SmartTable CreateMasterTable(SmartTable details)
        {
            Logger.Log();

            SmartTable master = new SmartTable();

            footers = CreateMasterColumns(master, details);

            IEnumerable<string> aggregateColumns = footers.Where(x => x.Key.Type != AggregateFunctions.Label)
                .Select(x => x.Key.DisplayName).Distinct();

            int i = 0;
            Stack<GroupInfo> groupStack = new Stack<GroupInfo>();

            // The super total must be the first master row, because AddMasterSuperTotal assumes
            // index 0.
            groupStack.Push(new GroupInfo(null, AddMasterSuperTotal(ref master), 0));

            Logger.Info("Calculating group footers...");
            for (; i < details.Rows.Count; ++i)
            {
                // Group keys are checked only at summary rows, so a call's session rows always
                // aggregate into the groups opened for that call.
                if (!(details.Rows[i]["SYS_ROWTYPE"] is DBNull) && (int)details.Rows[i]["SYS_ROWTYPE"] == 1)
                {
                    // The stack enumerates from innermost to outermost and foundGroup is
                    // overwritten on each match, so it ends as the outermost changed level. Each
                    // key is read from the detail row at column position Index - 1, which requires
                    // the grouping values to be the leading columns.
                    GroupInfo foundGroup = null;

                    // Find grouping element with different value. We don't need to check
                    // grouping element, which is closed to the bottom (template hierarchy), because
                    // it was checked previously.
                    foreach (GroupInfo g in groupStack)
                        if (g.Index > 0)
                            if (g.LastValue == null || !Arith.ObjectEquals(g.LastValue, details.Rows[i][g.Index - 1]))
                                foundGroup = g;

                    // Finish aggregating grouping element
                    if (foundGroup != null)
                        FinishGroupAggregating(master, footers, ref groupStack, foundGroup);

                    // Aggregation begin                    
                    BeginGroupAggregating(details.Rows[i], i, ref master, ref groupStack);

                    // process sessions multiple "processing for (callids)" no yet now
                    SmartRow row = details.Rows[i];
                    // Registers the call with every open group; a call already present in a group
                    // makes that group skip this summary row and the sessions that follow it.
                    foreach (var g in groupStack)
                        g.AddProcessedId((long)details.Rows[i]["CALLID"]);

                    // Summary rows are aggregated after registration so IgnoreCurrentRow is
                    // current.
                    AggregateRow(ref master, details.Rows[i], ref groupStack, footers);                  
                }
                else if (Arith.ObjectEquals(details.Rows[i]["SYS_ROWTYPE"], 0))
                    AggregateRow(ref master, details.Rows[i], ref groupStack, footers);

                // Update report datarow group ID
                details.Rows[i]["SYS_MASTER_ID"] = groupStack.Peek().MasterId;
            }

            // Finish grouping elements
            FinishGroupAggregating(master, footers, ref groupStack, null);

            // Move ColumnFooter rows to the bottom of group
            PutTotalsOnTheBottom(ref master, Template.GroupedColumns.Count);

            Logger.Info("Calculating footers done");

            return master;
        }

        /// <summary>
        /// Pushes one group per missing level until the stack holds one entry per grouping column
        /// plus the super total. Each new group's master row takes the first nestedLevel values of
        /// the detail row as its grouping values.
        /// </summary>
        private void BeginGroupAggregating(SmartRow SmartRow, int SmartRowIndex, ref SmartTable master, ref Stack<GroupInfo> groupStack)
        {
            while (groupStack.Count < Template.GroupedColumns.Count + 1)
            {
                int nestedLevel = groupStack.Count;

                object[] values = new object[nestedLevel];
                for (int i = 0; i < values.Length; i++)
                    values[i] = SmartRow[i];

                // The key stored for comparison is the row value at position nestedLevel - 1, the
                // same position CreateMasterTable compares against.
                groupStack.Push(new GroupInfo(SmartRow[nestedLevel - 1],
                AddMasterRows(ref master, ref values, nestedLevel, SmartRowIndex), nestedLevel));
                SmartRow["SYS_MASTER_ID"] = groupStack.Peek().MasterId;
            }
        }

        /// <summary>
        /// Pops groups from the top while their level is at or below the given group's depth, or
        /// pops all of them when group is null. Per-call results are then written: Count becomes
        /// the number of registered calls, Average divides the accumulated sum by that number, and
        /// DictionaryPrc turns the counter into a percentage of it. For example, a sum of 100 over
        /// 4 calls gives an average of 25.
        /// </summary>
        private void FinishGroupAggregating(SmartTable master, Dictionary<AggregateFunction, ReportColumn> footers, ref Stack<GroupInfo> GroupStack, GroupInfo group)
        {
            while (GroupStack.Count > 0 && (group == null || GroupStack.Peek().Index >= group.Index))
            {
                GroupInfo outgroup = GroupStack.Pop();

                if (outgroup.MasterId != -1)
                {
                    foreach (var f in footers)
                    {
                        string columnName = f.Key.DecorateSummaryColumnName(f.Value.CallSummaryColumnAlias);

                        if (f.Key.Type == AggregateFunctions.Count)
                            master.Rows[outgroup.MasterId][columnName] = outgroup.ProcessedIds.Count;
                        // An empty group keeps its raw sum instead of dividing by zero.
                        if (f.Key.Type == AggregateFunctions.Average && outgroup.ProcessedIds.Count > 0)
                            master.Rows[outgroup.MasterId][columnName] = Arith.Divide(master.Rows[outgroup.MasterId][columnName], outgroup.ProcessedIds.Count);
                        if (f.Key.Type == AggregateFunctions.DictionaryPrc)
                            master.Rows[outgroup.MasterId][columnName] = Arith.CalcPrc(master.Rows[outgroup.MasterId][columnName], (long)outgroup.ProcessedIds.Count);
                    }
                }
            }
        }

        /// <summary>
        /// Master columns are laid out as grouping columns first, then one column per checked
        /// footer function, then SYS_LEVEL, SYS_MASTER_ID and SYS_DETAIL_ROW_INDEX. AddMasterRows
        /// relies on the grouping columns coming first.
        /// </summary>
        private Dictionary<AggregateFunction, ReportColumn> CreateMasterColumns(SmartTable master, SmartTable details)
        {
            // Grouping columns
            foreach (ReportColumn column in Template.GroupedColumns)
            {
                // The type comes from the joined G_ column, widened by ExpandIntTypeToInt64.
                master.Columns.Add(new DataColumn(column.ColumnAlias,
                    ExpandIntTypeToInt64(details.Columns["G_" + column.ColumnAlias].DataType)));
            }

            // Aggregate columns
            Dictionary<AggregateFunction, ReportColumn> footers = new Dictionary<AggregateFunction, ReportColumn>();
            foreach (var column in Template.PlainColumns)
            {
                foreach (AggregateFunction function in column.Footer)
                {
                    if (!function.Checked)
                        continue;
                    string summaryColumn = column.CallSummaryColumnAlias;
                    string columnName = function.DecorateSummaryColumnName(summaryColumn);
                    // Dictionary.Add throws if the same function key is added twice; Label
                    // functions are kept in the dictionary but get no column.
                    footers.Add(function, column);

                    // Two functions whose decorated names coincide share one column, which is
                    // created only once.
                    if (function.Type != AggregateFunctions.Label && master.Columns.IndexOf(columnName) == -1)
                    {
                        // COUNT will always do int since we aggregating COUNT results
                        Type t = function.Type == AggregateFunctions.Count ?
                            typeof(System.Int32) : ExpandIntTypeToInt64(details.Columns[summaryColumn].DataType);
                        master.Columns.Add(new DataColumn(columnName, t));
                    }
                }
                
            }

            master.Columns.Add(new DataColumn("SYS_LEVEL", typeof(int)));
            master.Columns.Add(new DataColumn("SYS_MASTER_ID", typeof(int)));
            master.Columns.Add(new DataColumn("SYS_DETAIL_ROW_INDEX", typeof(int)));

            return footers;
        }

        /// <summary>
        /// Adds one detail row into the master row of each open group not marked IgnoreCurrentRow.
        /// Inside the switch, "continue" moves on to the next footer, so the dictionary branches
        /// and the skipped types never reach the function call at the end.
        /// </summary>
        private void AggregateRow(ref SmartTable master, SmartRow SmartRow, ref Stack<GroupInfo> groupStack, Dictionary<AggregateFunction, ReportColumn> footers)
        {
            foreach (GroupInfo g in groupStack)
            {
                // Second calls 2nd hop problem
                if (!g.IgnoreCurrentRow)
                {
                    foreach (var f in footers) // Aggregate all specified columns
                    {
                        int rowIndex = g.MasterId;
                        int columnIndex = master.Columns.IndexOf(f.Key.DecorateSummaryColumnName(f.Value.CallSummaryColumnAlias));

                        // The unboxing cast requires SYS_ROWTYPE to be set; SummarizeCalls sets it
                        // on every row.
                        bool callSummaryRow = (int)SmartRow["SYS_ROWTYPE"] == 1;

                        // Callback function
                        AbstractReportDataProcessor.FunctionTwoParams function = null;

                        switch (f.Key.Type)
                        {
                            // Call-level elements are summed from summary rows and all others from
                            // session rows, so each value is added once per call or once per
                            // session, never both.
                            case AggregateFunctions.Sum:
                            case AggregateFunctions.Average:
                                if ((!callSummaryRow && f.Value.Element.CallElement == null)
                                    || (callSummaryRow && f.Value.Element.CallElement != null))
                                    function = Arith.Add;
                                break;
                            // Minimum and Maximum consider session rows only.
                            case AggregateFunctions.Minimum:
                                if (!callSummaryRow) function = Arith.Min;
                                break;
                            case AggregateFunctions.Maximum:
                                if (!callSummaryRow) function = Arith.Max;
                                break;
                            // A summary row whose value, as a string, equals DictionaryValue
                            // increments the counter by 1, cast to the column's type.
                            // DictionaryPrc converts the counter to a percentage when the group
                            // closes.
                            case AggregateFunctions.Dictionary:
                            case AggregateFunctions.DictionaryPrc:
                                {
                                    if (!callSummaryRow || f.Key.DictionaryValue != SmartRow[f.Value.CallSummaryColumnAlias].ToString())
                                        continue;

                                    // Increment counter
                                    master.Rows[rowIndex][columnIndex] = Arith.Add(master.Rows[rowIndex][columnIndex], Arith.ExplicitCast(master.Columns[columnIndex].DataType, 1L));
                                    continue;
                                }
                            // An unknown type is logged and asserted; function stays null, so
                            // nothing is aggregated for it.
                            default:
                                {
                                    Logger.Error("Unsupported aggregate function : " + f.Key.Type);
                                    Debug.Assert(false, "Unsupported aggregate function : " + f.Key.Type.ToString());
                                    break;
                                }
                            // Count is filled from ProcessedIds when the group closes, so it is
                            // not accumulated here.
                            case AggregateFunctions.None:
                            case AggregateFunctions.Label:
                            case AggregateFunctions.Count:
                                continue;
                        }

                        // Aggregate function
                        if (function != null)
                        {
                            master.Rows[rowIndex][columnIndex] = function(master.Rows[rowIndex][columnIndex], SmartRow[f.Value.CallSummaryColumnAlias]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends a group header row and returns its index, which becomes the group's MasterId.
        /// Its SYS_MASTER_ID is set to that same index before the add.
        /// </summary>
        private int AddMasterRows(ref SmartTable t, ref object[] values, int nestedLevel, int detailRowIndex)
        {
            SmartRow r = t.NewRow();

            r["SYS_LEVEL"] = nestedLevel;
            // Copies the group values into the leading columns, which hold the grouping columns in
            // CreateMasterColumns order.
            for (int i = 0; i < values.Length; ++i)
                r[i] = values[i];
            r["SYS_MASTER_ID"] = t.Rows.Count;
            r["SYS_DETAIL_ROW_INDEX"] = detailRowIndex;

            for (int i = 0; i < t.Columns.Count; ++i)
            {
                if (r[i] is DBNull)
                {
                    if (r[i].GetType() == typeof(int))
                        r[i] = (int)0;
                    else if (r[i].GetType() == typeof(double))
                        r[i] = (double)0;
                    else if (r[i].GetType() == typeof(float))
                        r[i] = (float)0;
                }
            }

            t.Rows.Add(r);
            return t.Rows.Count - 1;
        }

        /// <summary>
        /// Appends the level-0 row and returns 0, so it must be called on an empty table for the
        /// returned index to match the row.
        /// </summary>
        private int AddMasterSuperTotal(ref SmartTable t)
        {
            SmartRow r = t.NewRow();
            r["SYS_LEVEL"] = 0;
            r["SYS_MASTER_ID"] = 0;
            t.Rows.Add(r);

            return 0;
        }

        /// <summary>
        /// Copies the row into t through ImportRow; the ref parameter is not reassigned.
        /// </summary>
        private static void ImportRowWithValues(ref SmartTable t, SmartRow rowToImport)
        {
            t.ImportRow(rowToImport);
        }

        /// <summary>
        /// Reorders master rows from header-first to totals-last order. Rows at the deepest level
        /// are emitted at once, while higher-level rows wait on a stack until the walk climbs above
        /// them. For levels 0,1,2,2,1,2 named A to F the result is C, D, B, F, E, A.
        /// </summary>
        private void PutTotalsOnTheBottom(ref SmartTable master, int groupColumnCount)
        {
            SmartTable result = master.Clone();

            Stack<SmartRow> totals = new Stack<SmartRow>();

            int curLevel = -1;

            SmartRow rowPrev = null;

            foreach (SmartRow row in master.Rows)
            {
                int level = (int)(row["SYS_LEVEL"]);
                // if going deeper, push the totals row on the stack
                if (level > curLevel && rowPrev != null)
                {
                    // Entering a deeper level means the previous row is the total for the group
                    // being entered, so it waits on the stack.
                    totals.Push(rowPrev);
                }

                // if going to the upper level, pull totals rows and add those
                // to the result
                while (totals.Count > 0 && level < curLevel)
                {
                    // Popping resets curLevel to the popped row's level, so popping stops once the
                    // stack reaches the new row's level.
                    SmartRow t = totals.Pop();
                    curLevel = (int)t["SYS_LEVEL"];

                    result.ImportRow(t);
                }

                rowPrev = row;

                // add current row to the result
                if (level == groupColumnCount)
                    result.ImportRow(row);

                if (level != curLevel)
                    curLevel = level;
            }

            // Totals still open at the end, including the super total, are emitted last, innermost
            // first.
            while (totals.Count > 0)
                result.ImportRow(totals.Pop());

            master = result;
        }

        /// <summary>
        /// Always returns false.
        /// </summary>
        public override bool RefreshColumns(ReportColumn[] columnsToRefresh)
        {
            return false;
        }

        #endregion // Methods
    }
}
