/*
 * Builds the ICC report's result table from the results of four queries. ProcessData runs each
 * query processor on its own data adapter and unions their raw tables into a "skeleton" of
 * grouping rows: missing days are filled in, time slices are applied, rows are sorted, group total
 * rows are added and each row gets a SYS_ROW_ID. Each raw table is then merged into the skeleton
 * by summing matching rows, column extenders finish their values, groups with empty headers and
 * N/A rows are removed, and the table is published as "icc". The result table, the query list and
 * the removed N/A rows are kept between calls, so RefreshColumns can recompute only the chosen
 * columns on the same skeleton. RefreshColumns returns false until ProcessData has built a table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;
using System.Data.Common;
using MXreport.TemplateElements;
using System.Data;
using Cyronex.Utils.Logger;
using System.Xml.Serialization;
using Cyronex.Utils;

namespace MXreport.ReportEngines.ICC
{
    class ICCDataProcessor : AbstractReportDataProcessor
    {
        /// <summary>
        /// Result table shared by every step of ProcessData and RefreshColumns. It is replaced by
        /// CreateSkeletonTotals and is null after ClearData.
        /// </summary>
        private SmartTable dtResult;
        /// <summary>
        /// Created anew for each ProcessData run and handed to every query processor and to the
        /// skeleton steps.
        /// </summary>
        private TimeSliceHelper timeSliceHelper;

        /// <summary>
        /// Query processors in the order their data adapters are passed to ProcessData. Index i of
        /// this list is run on dataAdapter[i].
        /// </summary>
        internal List<ICCQueryProcessor> Queries = new List<ICCQueryProcessor>();

        /// <summary>
        /// Base template cast with "as", so this is null when the base template is not an
        /// ICCReportTemplate.
        /// </summary>
        ICCReportTemplate Template
        {
            get
            {
                return base.Template as ICCReportTemplate;
            }
        }

        public override bool ProcessData(DbDataAdapter[] dataAdapter)
        {
            // Without the ICC licence flag, only templates whose path ends in ".parent_zrt" may
            // run. Any other template shows a warning and produces no data.
            if (!GD.Instance.ConnectionManager.ICCReportAllowed && !Template.CurrentPath.EndsWith(".parent_zrt"))
            {
                MessageBox.Show("You do not have license to run this type of report.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Clearing first stops the four processors added below from piling up on top of the
            // ones from an earlier run, which would break the index pairing with dataAdapter.
            ClearData();
            timeSliceHelper = new TimeSliceHelper(this.Template);

            Queries.Add(new CallsQueryProcessor(Template, timeSliceHelper, this));
            Queries.Add(new PresenceQueryProcessor(Template, timeSliceHelper, this));
            Queries.Add(new QueueSizeQueryProcessor(Template, timeSliceHelper, this));
            Queries.Add(new CallbackRequestQueryProcessor(Template, timeSliceHelper, this));

            // The order of the adapters must match the order of the Add calls above: calls,
            // presence, queue size, callback requests.
            Debug.Assert(dataAdapter.Length == Queries.Count);

            for (int i = 0; i < Queries.Count; i++)
            {
                Queries[i].Process(dataAdapter[i]);
            }

            // The skeleton needs every raw table, so it can only be built after all queries have
            // been processed.
            CreateSkeleton(GetRawTables());

            SaveTableForDebug(dtResult, "icc-skeleton");

            // A null column list means a full fill: every column is calculated, system columns are
            // summed and fields are formatted.
            FillSkeleton(null);

            SaveTableForDebug(dtResult, "icc-skeleton-2");

            // Post-processing runs last because it removes N/A rows, which must still be present
            // while group totals are summed.
            PostProcessing(dtResult);

            SaveTableForDebug(dtResult, "icc-done");

            SaveTableForDebug(dtResult, "icc");

            AddTableToDataSet(dtResult, "icc");

            return true;
        }

        private SmartTable[] GetRawTables()
        {
            // One raw table per query, in the same order as Queries.
            return Queries.Select(q => q.RawData).ToArray();
        }

        private void PostProcessing(SmartTable dtResult)
        {
            long startedWork = Logger.StartBlock();

            // Distinct makes an extender shared by several columns post-process the table only
            // once.
            foreach (ReportColumnExtender e in (from c in Template.AllColumns where c.Extender != null select c.Extender).Distinct())
            {
                e.PostProcessTable(dtResult);
            }

            RemoveNotApplicableRows(dtResult);

            Logger.DoneBlock(startedWork);
        }

        /// <summary>
        /// Item arrays of the rows removed as N/A, kept in table order. Each carries its SYS_ROW_ID
        /// so RevertNotApplicableRows can put it back.
        /// </summary>
        List<object[]> rowsNA = new List<object[]>();

        /// <summary>
        /// Remember N/A rows, to redo this action on data refresh
        /// </summary>
        /// <param name="table">Where to find n/a rows</param>
        private void RemoveNotApplicableRows(SmartTable table)
        {
            // Only the rows removed in the latest pass are kept.
            rowsNA.Clear();
            // Walking from the bottom up means deleting a row never shifts rows that have not been
            // visited yet.
            for (int i = table.Rows.Count - 1; i >= 0; i--)
            {
                // Only the first GroupedColumns.Count positions are checked. This relies on the
                // grouping columns leading the table.
                for (int j = 0; j < Template.GroupedColumns.Count; j++)
                {
                    if (table.Rows[i][j] is string && table.Rows[i][j].ToString() == "__n/a")
                    {
                        // Inserting at the front while walking backwards leaves rowsNA in
                        // ascending table order.
                        rowsNA.Insert(0, table.Rows[i].ItemList.ToArray());
                        table.Rows.Delete(i);
                        break;
                    }
                }
            }
        }

        private void ClearData()
        {
            DataSet.Tables.Clear();
            DataSet.Relations.Clear();
            dtResult = null;

            foreach (ICCQueryProcessor qp in Queries)
            {
                // Each processor is cleared before the list is emptied, so processors from the
                // previous run drop their data too.
                qp.Clear();
            }

            Queries.Clear();
        }

        private void FillSkeleton(ReportColumn[] columns)
        {
            long startedWork = Logger.StartBlock();

            foreach (ICCQueryProcessor q in Queries)
            {
                JoinSkeletonWithQueryRawTable(q, columns);
            }

            // With no column list, the extender columns of every query are finalized. Otherwise
            // only the refreshed columns are.
            var extColumns = (columns == null ? GetColumnsToCalc() : columns).Where(c => c.Extender != null);

            // FinalizeCalculations runs only after every query's raw data has been summed into the
            // row.
            foreach (SmartRow row in dtResult.Rows)
            {
                foreach (ReportColumn col in extColumns)
                {
                    col.Extender.FinalizeCalculations(row);
                }
            }

            RemoveGroupsWithEmptyHeader();

            // Formatting happens only on the full fill, so a column refresh leaves the existing
            // formatting alone.
            if (columns == null)
                FormatFields(Template, dtResult, false, false);

            Logger.DoneBlock(startedWork);
        }

        private void JoinSkeletonWithQueryRawTable(ICCQueryProcessor q, ReportColumn[] columns)
        {
            // On a refresh the system columns are passed as null. They were already summed during
            // the full fill, and adding them again would double them.
            JoinWithAggregation(dtResult, q.RawData, q.GetColumnsToCalc(columns), columns != null ? null : q.GetSystemColumnsToCalc());
        }

        private string[] GetSystemColumnsToCalc()
        {
            // Concatenates each query's system column names in query order.
            List<string> result = new List<string>();
            foreach (ICCQueryProcessor qp in Queries)
            {
                result.AddRange(qp.GetSystemColumnsToCalc());
            }

            return result.ToArray();
        }

        private ReportColumn[] GetColumnsToCalc()
        {
            // Concatenates each query's calculated columns in query order.
            List<ReportColumn> result = new List<ReportColumn>();
            foreach (ICCQueryProcessor qp in Queries)
            {
                result.AddRange(qp.GetColumnsToCalc());
            }

            return result.ToArray();
        }

        private IEnumerable<Element> GetCallsElements()
        {
            // Takes the template's plain elements for the Calls query index.
            return Template.GetPlainElementsForQuery((int)QueryIndexes.Calls);
        }

        /// <summary>
        /// Copies column's content from one name to another
        /// </summary>
        /// <param name="table">The table to be operated on</param>
        /// <param name="fieldsFrom">Field name to be copied from</param>
        /// <param name="fieldsTo">Field name to copy to</param>
        public static void CopyFields(SmartTable table, string[] fieldsFrom, string[] fieldsTo)
        {
            // The two arrays are paired by index: fieldsFrom[i] is copied into fieldsTo[i] on
            // every row. For example, from {"A","B"} and to {"C","D"} set C=A and D=B.
            long startedWork = Logger.StartBlock();
            Debug.Assert(fieldsFrom.Length == fieldsTo.Length);

            foreach (SmartRow r in table.Rows)
            {
                for (int i = 0; i < fieldsFrom.Length; i++)
                {
                    r[fieldsTo[i]] = r[fieldsFrom[i]];
                }
            }

            Logger.DoneBlock(startedWork);
        }

        /// <summary>
        /// Create initial table that contains all time slices, possibly duplicated
        /// </summary>
        /// <param name="rawTables">Source data</param>
        private void CreateSkeleton(SmartTable[] rawTables)
        {
            long startedWork = Logger.StartBlock();

            // Each time-slice grouping column is joined into this table in turn. It stays null
            // when there is none.
            SmartTable timeSliceFields = null;

            foreach (ReportColumn column in Template.GroupedColumns.Where(x => x.Element.IsTimeSlice))
            {
                timeSliceHelper.JoinTimeSliceTable(ref timeSliceFields, column);
            }

            // Every grouping column that is not a time slice becomes a key field of the union.
            string[] plainFields = (from ReportColumn column in Template.GroupedColumns
                                    where !column.Element.IsTimeSlice
                                    select column.ColumnAlias).ToArray();

            string pf = String.Join(",", plainFields);
            // For example, plain fields Agent and Queue give "Agent,Queue,SYS_GROUP_ID". With no
            // plain fields the key is just "SYS_GROUP_ID".
            string fields = (String.IsNullOrEmpty(pf) ? "" : pf + ",") + "SYS_GROUP_ID";

            dtResult = SmartTable.UnionTables(rawTables, fields);

            SaveTableForDebug(dtResult, "skeleton-a-1");

            // Missing days are added before the distinct step, so added rows with the same keys
            // collapse together with the real ones.
            AddMissingDates(dtResult);

            SaveTableForDebug(dtResult, "skeleton-a-2");

            timeSliceHelper.DistinctWithTimeSlices(dtResult, fields, timeSliceFields);

            SaveTableForDebug(dtResult, "skeleton-a-3");

            // The sort on the grouping fields puts rows of the same group next to each other. The
            // merge in JoinWithAggregation depends on this order.
            dtResult.Sort(Template.GroupedColumns.GetFields());

            SaveTableForDebug(dtResult, "skeleton-a-4");

            // SYS_VALUE and the system columns are added before the totals step, so total rows get
            // them too. SYS_LEVEL is read later as the row's grouping depth.
            dtResult.AddColumnDef("SYS_VALUE", typeof(long));

            dtResult.Columns.Add("SYS_LEVEL", typeof(long));

            foreach (string sysColumnName in GetSystemColumnsToCalc())
            {
                dtResult.AddColumnDef(sysColumnName, typeof(long));
            }

            CreateSkeletonTotals();

            // Row ids are assigned after total rows exist, so every row, totals included, gets a
            // position number from 0 upward.
            SetRowIds();

            // Value columns are added last, so they sit after the grouping and system columns.
            CopyColumnsFromRawToResultTable(rawTables, dtResult);

            Logger.DoneBlock(startedWork);
        }

        /// <summary>
        /// Insert missing date rows into the table, so in the end date appears on all days of the range
        /// </summary>
        /// <param name="t">Source table</param>
        private void AddMissingDates(SmartTable t)
        {
            // Only grouping columns that are dates take part in gap filling.
            string[] dateFields = Template.GroupedColumns.Where(c => c.Element.IsDate).Select(c => c.ColumnAlias).ToArray();
            if (dateFields.Length == 0)
                return; // no date grouping, so no missing dates

            // The other grouping keys together with SYS_GROUP_ID identify one group, whose days
            // are filled on their own.
            List<string> plainFields = Template.GroupedColumns.Where(c => !c.Element.IsDate && !c.Element.IsTimeSlice).Select(c => c.ColumnAlias).ToList();
            plainFields.Add("SYS_GROUP_ID");
            // The distinct key ends with the date fields. The gap-filling loop below treats
            // adjacent rows with equal plain fields as one group and compares each date with the
            // previous row's date, so it relies on rows of a group being adjacent in ascending
            // date order.
            t.Distinct(String.Join(",", plainFields.ToArray()) + "," + String.Join(",", dateFields));
            SaveTableForDebug(t, "skeleton-a-1_1-dist");

            // The fill for the first rows of each group starts the day after this date, one day
            // before minEndDate.
            DateTime minEndDate = CheckMinDateRestriction(t, dateFields);

            List<SmartRow> missingDateRows = new List<SmartRow>();
            // Starts as nulls, so the first row always counts as a group break. The i > 0 check
            // stops it from closing a group that does not exist.
            object[] lastPlainFieldItems = new object[plainFields.Count];
            DateTime prev = minEndDate.AddDays(-1);

            for (int i = 0; i < t.Rows.Count; i++)
            {
                SmartRow row = t.Rows[i]; // row with DateTime

                bool groupBreak = false;
                for(int j = 0; j < lastPlainFieldItems.Length; j++)
                {
                    // A change in any plain field means a new group has started.
                    if (!row[plainFields[j]].Equals(lastPlainFieldItems[j]))
                    {
                        groupBreak = true;
                        break;
                    }
                }

                // Only the first date field is compared, and its time of day is dropped.
                var rowDate = ((DateTime)row[dateFields.First()]).Date;
                // Closing a group uses the previous row as prototype and fills from its last date
                // through EndDate.
                if(groupBreak && i > 0)
                {
                    // close the group with filling missing days before and after all
                    missingDateRows.AddRange(CreateMissingDateRows(t, t.Rows[i - 1], dateFields, prev, Template.DateTimeRestrictions.EndDate));
                    // new defaults, when new day group starts
                    prev = minEndDate.AddDays(-1);
                }

                // insert rows that belong to the previous group and the current group
                missingDateRows.AddRange(CreateMissingDateRows(t, row, dateFields, prev, rowDate));

                for (int j = 0; j < lastPlainFieldItems.Length; j++)
                {
                    lastPlainFieldItems[j] = row[plainFields[j]];
                }

                // The next row of the same group continues its gap from this date.
                prev = rowDate;
            }

            // The last group is never followed by a break, so it is closed here.
            if (t.Rows.Count > 0)
            {
                missingDateRows.AddRange(CreateMissingDateRows(t, t.Rows[t.Rows.Count - 1], dateFields, prev, Template.DateTimeRestrictions.EndDate));
            }

           
            // The clone holds only the new rows so they can be saved for inspection. They are
            // appended to t afterwards, at its end, and left for the later sort to place.
            SmartTable missingRows = t.Clone();
            missingRows.Rows.AddRange(missingDateRows);
            SaveTableForDebug(missingRows, "skeleton-a-1_2-miss");

            foreach (var i in missingDateRows)
            {
                t.Rows.Add(i);
            }
        }

        /// <summary>
        /// Since there is now GD.Min-GD.Max restriction, the end date can come before start
        /// This is fine, but it needs to be known in order to fill missing data on LOAD.
        /// GD.Min later will be assigned to this value.
        /// </summary>
        /// <param name="t">Query table</param>
        /// <param name="dateFields">Date fields</param>
        /// <returns>Min(EndDate)</returns>
        private DateTime CheckMinDateRestriction(SmartTable t, string[] dateFields)
        {
            // The restriction's EndDate is used unless its year is before 2000, which is treated
            // as no end date.
            DateTime minEndDate = Template.DateTimeRestrictions.EndDate;
            if (minEndDate.Year < 2000)
            {
                // Searches every date field of every row for the earliest DateTime, ignoring
                // non-DateTime values.
                DateTime dataMinDate = DateTime.MaxValue;
                foreach (SmartRow row in t.Rows)
                {
                    foreach (string dateField in dateFields)
                    {
                        if (row[dateField] is DateTime)
                        {
                            DateTime rowDate = (DateTime)row[dateField];
                            if (rowDate < dataMinDate)
                            {
                                dataMinDate = rowDate;
                            }
                        }
                    }
                }

                // When no row holds a date, the EndDate restriction is returned unchanged.
                if (dataMinDate != DateTime.MaxValue)
                {
                    minEndDate = dataMinDate;
                }
            }

            return minEndDate;
        }

        private static IEnumerable<SmartRow> CreateMissingDateRows(SmartTable t, SmartRow rowPrototype, string[] dateFields, DateTime fromDate, DateTime toDate)
        {
            // The range starts the day after fromDate and includes toDate, so nothing is produced
            // when toDate is not after fromDate. Rows are produced lazily as the caller
            // enumerates.
            for (DateTime missingDate = fromDate.AddDays(1); missingDate <= toDate; missingDate = missingDate.AddDays(1))
            {
                // When the table is sliced by month, only days inside the prototype's month are
                // produced. For a March prototype, days in February or April are skipped.
                if (rowPrototype.Table.Columns.IndexOf("TIME_SLICES_Month") != -1)
                {
                    DateTime ts = ((DateTime)rowPrototype["TIME_SLICES_Month"]);
                    if (ts.Year != missingDate.Year || ts.Month != missingDate.Month)
                        continue;
                }

                SmartRow newRow = t.NewRow();
                // The new row takes all of the prototype's values, so the group keys match. Only
                // the date fields are changed.
                newRow.ItemList = rowPrototype.ItemList;
                foreach (string field in dateFields)
                {
                    newRow[field] = missingDate;
                }

                yield return newRow;
            }
        }

        private void SetRowIds()
        {
            // The id is the row's position after totals. RevertNotApplicableRows uses it to find
            // where removed rows go back.
            dtResult.Columns.Add("SYS_ROW_ID", typeof(int));
            for (int i = 0; i < dtResult.Rows.Count; i++)
            {
                dtResult.Rows[i]["SYS_ROW_ID"] = i;
            }
        }
        
        private void CreateSkeletonTotals()
        {
            long startedWork = Logger.StartBlock();

            var calculator = new GroupInfoList<TotalsCalculator>();

            foreach (ReportColumn column in Template.GroupedColumns)
            {
                // One calculator per grouping column, each given the number of seconds a row
                // covers.
                calculator.Add(new SkeletonTotalsCalculator(column, timeSliceHelper.GetTotalSecondsPerRow()));
            }

            // The totals step returns a new table that replaces dtResult, built within the
            // template's start and end dates and times.
            dtResult = GroupTotalsCalculation.Calculate(dtResult, calculator, timeSliceHelper.Template.DateTimeRestrictions.StartDate, timeSliceHelper.Template.DateTimeRestrictions.EndDate, timeSliceHelper.Template.DateTimeRestrictions.StartTime, timeSliceHelper.Template.DateTimeRestrictions.EndTime);
            Logger.DoneBlock(startedWork);
        }

        private void RemoveGroupsWithEmptyHeader()
        {
            // -1 means no deletion is in progress. Otherwise it holds the level of the group whose
            // header was empty.
            long startDeleteLevel = -1;
            int i = 0;
            while (i < dtResult.Rows.Count)
            {
                // SYS_LEVEL is also used as a column index, so a row at level L has its header in
                // column L.
                long level = (long)dtResult.Rows[i]["SYS_LEVEL"];
                // An empty header starts deleting from this row on. For example, a level-1 row
                // with DBNull in column 1 is removed, and so are the rows after it, until a row at
                // level 1 or lower with a non-empty header appears.
                if (dtResult.Rows[i][(int)level] is DBNull)
                {
                    startDeleteLevel = level;
                }
                else if (startDeleteLevel != -1 && level <= startDeleteLevel)
                {
                    startDeleteLevel = -1;
                }

                if (startDeleteLevel != -1)
                {
                    // Rows are removed in place, so the index advances only when a row is kept.
                    dtResult.Rows.RemoveAt(i);
                }
                else
                {
                    i++;
                }

            }
        }

        /// <summary>
        /// Add column definitions from raw tables that the result table does not have yet.
        /// </summary>
        /// <param name="result">Destination table</param>
        /// <param name="sourceTables">Source tables</param>
        private void CopyColumnsFromRawToResultTable(SmartTable[] sourceTables, SmartTable result)
        {
            // Safely copy all remaining columns from raw tables to the results

            Logger.Log();

            foreach (ReportColumn column in Template.PlainColumns)
            {
                Element element = column.Element;
                List<string> columnNames = new List<string>();
                columnNames.Add(element.Alias);
                // An extender's own columns are copied along with the element's alias.
                if (column.Extender != null)
                {
                    columnNames.AddRange(column.Extender.GetOwnColumnNames());
                }

                foreach (string columnName in columnNames)
                {
                    DataColumn dc = null;

                    // The definition is taken from the first raw table that has a column of that
                    // name.
                    foreach (SmartTable t in sourceTables)
                    {
                        int idx = t.Columns.IndexOf(columnName);
                        if (idx != -1)
                        {
                            dc = t.Columns[idx];
                            break;
                        }
                    }

                    // A name missing from every raw table is logged and skipped.
                    if (dc == null)
                    {
                        Logger.Error("Column not found: " + columnName, true);
                        continue;
                    }

                    if (result.Columns.IndexOf(columnName) != -1) // do not copy twice
                    {
                        continue;
                    }

                    // The result column keeps the raw column's type. A DBNull default becomes 0,
                    // so the sums start from zero.
                    result.AddColumnDef(columnName,  dc.DataType,
                        dc.DefaultValue != DBNull.Value ? dc.DefaultValue : 0);
                }

            }
        }

        /// <summary>
        /// Fill 1st table with data from second, aggregating same columns.
        /// </summary>
        /// <param name="columns">Columns to aggregate, or null.</param>
        private void JoinWithAggregation(SmartTable dstTable, SmartTable srcTable, ReportColumn[] columns, string[] systemColumnNames)
        {
            long startedWork = Logger.StartBlock();
            // Nothing can match when either table is empty, so no merge is attempted.
            if (dstTable.Rows.Count == 0 || srcTable.Rows.Count == 0)
                return;

            
            SaveTableForDebug(srcTable, "icc-skeleton-before-aggregation-src-" + srcTable.TableName);
            SaveTableForDebug(dstTable, "icc-skeleton-before-aggregation-dst-" + srcTable.TableName);

            // One pass for each prefix length of the grouping columns, from the first column up to
            // all of them. Each pass sums source rows into the first destination row whose leading
            // columns match, so rows at different grouping depths are each filled.
            for(int rowGroupCount = 0; rowGroupCount < Template.GroupedColumns.Count; rowGroupCount++)
            {
                JoinWithAggregation(dstTable, srcTable, columns, systemColumnNames, rowGroupCount + 1);
            }

            SaveTableForDebug(dstTable, "icc-skeleton-after-aggregation-dst-" + srcTable.TableName);

            Logger.DoneBlock(startedWork);
        }

        private static void JoinWithAggregation(SmartTable dstTable, SmartTable srcTable, ReportColumn[] columns, string[] systemColumnNames, int colCount)
        {
            int[] srcColumnIndexes = new int[colCount];
            int idx;
            for (int i = 0; i < colCount; i++)
            {
                // Destination column i is matched by name to its position in the source table,
                // which lets the two tables have different column orders.
                srcColumnIndexes[i] = idx = srcTable.Columns.IndexOf(dstTable.Columns[i].ColumnName);
                if (idx == -1)
                {
                    Logger.Error("Column not found: " + dstTable.Columns[i].ColumnName, true);
                }
            }

            int destIndex = 0, srcIndex = 0;


            while (true)
            {
                // This is a merge over two sorted tables: unmatched destination rows advance destIndex,
                // and each matched source row is added and advances srcIndex.
                var destRow = dstTable.Rows[destIndex];
                SmartRow sourceRow = srcTable.Rows[srcIndex];

                bool rowsEqual = true;

                for(int colIdx = 0; colIdx < srcColumnIndexes.Length; colIdx++)
                {
                    // Only the first colCount columns are compared, using Arith.ObjectEquals.
                    if(!Arith.ObjectEquals(destRow[colIdx], sourceRow[srcColumnIndexes[colIdx]])){
                        rowsEqual = false;
                        break;
                    }
                }

                // On a mismatch only the destination advances. A source row with no match
                // therefore moves destIndex to the last destination row and ends the pass.
                if (!rowsEqual)
                {
                    if (destIndex < dstTable.Rows.Count - 1)
                    {
                        destIndex++;
                    }
                    else
                    {
                        break;
                    }
                    continue;
                }

                // carefully add fields
                if(systemColumnNames != null)
                {
                    foreach (string sysColumnName in systemColumnNames)
                    {
                        // System columns are summed into the destination row through Arith.Add.
                        destRow[sysColumnName] = Arith.Add(destRow[sysColumnName],
                            sourceRow[sysColumnName]);
                    }
                }

                if(columns != null)
                {
                    foreach(ReportColumn column in columns)
                    {
                        string columnName = column.ColumnAlias;

                        if (column.Extender == null)
                        {
                            // Plain columns are summed only when both values are of a type Arith
                            // supports. Otherwise the destination keeps its value.
                            if (Arith.IsTypeSupported(destRow[columnName]) && Arith.IsTypeSupported(sourceRow[columnName]))
                            {
                                destRow[columnName] = Arith.Add(destRow[columnName], sourceRow[columnName]);
                            }
                        }
                        else
                        {
                            // Extender columns do their own summing of the source row into the
                            // destination row.
                            column.Extender.CalculateTotals(destRow, sourceRow);
                        }
                    }
                }                

                // iterate source tables
                if (srcIndex < srcTable.Rows.Count - 1)
                {
                    srcIndex++;
                }
                else
                {
                    break;
                }
            }
        }

        private bool CompareRows(SmartRow r1, SmartRow r2, string[] columns)
        {
            // Returns true only if every named column is equal under Arith.ObjectEquals. An empty
            // column list gives true.
            foreach (string c in columns)
            {
                if (!Arith.ObjectEquals(r1[c], r2[c]))
                    return false;
            }

            return true;
        }

        private IEnumerable<QueryIndexes> GetUsedQueries(ReportColumn[] columns)
        {
            // Yields each query index that has at least one of its template columns in the given
            // array.
            foreach (QueryIndexes query in Enum.GetValues(typeof(QueryIndexes)))
            {
                if (Template.ColumnsByQuery((int)query).Where(c => columns.Contains(c))
                    .Any())
                {
                    yield return query;
                }
            }
        }

        private static void RevertNotApplicableRows(SmartTable t, List<object[]> rows)
        {
            Logger.Log();
            bool newRow = true;
            int j = 0;
            int i = 0;
            int rowIdx = -1;
            SmartRow row = null;

            // Both sequences are in ascending SYS_ROW_ID order, so this is a merge. The loop stops
            // when either runs out, so a saved row is only put back in front of an existing row
            // with a larger SYS_ROW_ID.
            while(i < t.Rows.Count && j < rows.Count)
            {
                if (newRow)
                {
                    row = t.NewRow();
                    // A fresh row is built from the saved values only when the previous saved row
                    // has been placed.
                    row.AssignValues(rows[j]);
                    rowIdx = row.AsInt("SYS_ROW_ID");
                    newRow = false;
                }

                int r = t.Rows[i].AsInt("SYS_ROW_ID");

                if(r < rowIdx)
                {
                    i++;
                }
                else if(r > rowIdx)
                {
                    if(row != null)
                    {
                        t.Rows.InsertAt(row, i);
                        j++;
                        newRow = true;
                    }
                }
            }
        }

        public override bool RefreshColumns(ReportColumn[] columnsToRefresh)
        {
            // There is nothing to refresh before ProcessData has built the result table.
            if (dtResult == null)
                return false;

            // N/A rows go back first, so they get refreshed values too and the row positions match
            // the full fill. PostProcessing below removes them again.
            RevertNotApplicableRows(dtResult, rowsNA);
            Logger.Info("Columns: " + String.Join(", ", columnsToRefresh.Select(c => c.ColumnAlias).ToArray()));

            var extenders = (from rc in Template.PlainColumns
                             where rc.Extender != null && columnsToRefresh.Contains(rc)
                             select rc.Extender);

            // The refreshed extenders' own columns are dropped and recreated below, so their
            // values start over instead of adding onto the old ones.
            foreach (var extender in extenders)
            {
                foreach (string c in extender.OwnColumns.Select(c => c.ColumnName))
                {
                    var x = dtResult.Columns.IndexOf(c);
                    if (x != -1)
                    {
                        dtResult.Columns.RemoveAt(x);
                    }
                }
            }

            foreach (ICCQueryProcessor qp in Queries)
            {
                // Only queries that use one of the refreshed columns recompute their cached
                // tables.
                if (qp.AnyColumnsInUse(columnsToRefresh))
                {
                    qp.ProcessCachedTable(columnsToRefresh);
                }
            }

            foreach(var e in extenders)
            {
                e.CreateSmartTableColumns(dtResult);
            }

            // Passing the columns limits the fill to them. System columns are not summed again and
            // formatting is skipped.
            FillSkeleton(columnsToRefresh);

            PostProcessing(dtResult);

            Logger.Info("Refresh Columns done");

            return true;
        }
    }
}
