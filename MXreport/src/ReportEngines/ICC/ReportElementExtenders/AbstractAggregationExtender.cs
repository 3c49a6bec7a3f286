/*
 * Turns a report column into aggregate data columns and multi-row headers for the ICC report. The
 * abstract base keeps a collection of selectable aggregate functions, built from the
 * SupportedFunctions and DefaultFucntions flag masks, and builds a two-row header with one cell
 * per enabled function. ActionWithinExtender counts, per value interval, the rows whose action
 * column is positive. Its FillDataTabelColumns marks each row with 1 or 0 per interval,
 * CalculateTotals adds child rows into group rows, and FinalizeCalculations turns Percent columns
 * into ratios. Intervals must be set, normally through SetDefaults, before its columns or headers
 * are generated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MXreport.ReportDataView;
using System.Data;
using FastReport.Format;
using Cyronex.Utils;
using System.Diagnostics;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [System.Reflection.ObfuscationAttribute(ApplyToMembers = true, Feature = "renaming")]
    internal abstract class AbstractAggregationExtender : ICCBaseExtender, IAggregateFunctionExtender
    {
        /// <summary>
        /// Naming strategy passed to CreateAggregationHeaderRows, so a derived class can reuse the
        /// header layout with its own column names.
        /// </summary>
        protected delegate string GenerateAggregationColumnName(AggregateFunction function);

        internal AggregateFunctionItem[] SelectedFunctions
        {
            get { return Functions.Where(f => f.Enabled).ToArray(); }
        }

        protected string GetDataColumnName(AggregateFunction function)
        {
            return GetFullColumnName(function.ToString());
        }
        
        protected DataColumn AddColumnByFunction(List<DataColumn> columns, AggregateFunctionItem f)
        {
            // Any value containing the Percent or Avg bit needs a fractional column; all others
            // hold whole numbers. DefaultValue 0 makes rows that are never filled read as zero.
            Type type = (f.Function & AggregateFunction.Percent) != 0 ||
                        (f.Function & AggregateFunction.Avg) != 0 ? typeof(float) : typeof(int);
            DataColumn result = new DataColumn(GetDataColumnName(f.Function), type) { DefaultValue = 0 };
            columns.Add(result);
            return result;
        }
        
        /// <summary>
        /// Row 0 holds the column's display name and row 1 one cell per enabled function. The
        /// list's capacity, fixed at 2 by the constructor, sets how many empty rows are added.
        /// </summary>
        internal override void CreateHeaderRows()
        {
            List<ColumnHeaderRow> rows = new List<ColumnHeaderRow>(2);
            for (int i = 0; i < rows.Capacity; i++)
                rows.Add(new ColumnHeaderRow());

            rows[0].AddCell(ReportColumn.DisplayName);

            CreateAggregationHeaderRows(rows, 1, GetDataColumnName);

            HeaderRows = rows;
        }

        protected void CreateAggregationHeaderRows(List<ColumnHeaderRow> rows, int startRowIndex, GenerateAggregationColumnName getColName)
        {
            foreach (AggregateFunctionItem item in SelectedFunctions)
            {
                ColumnHeaderCell cell = new ColumnHeaderCell();
                cell.Title = item.Title;
                cell.DataColumnName = getColName(item.Function);
                // Names the companion column that holds the references behind this cell's value.
                cell.RefColumnName = cell.DataColumnName + REFERENCE_POSTFIX;
                ApplyCellFormat(cell, item.Function);
                rows[startRowIndex].AddCell(cell);
            }
        }

        /// <summary>
        /// Indicates, wheter separate column for the <paramref name="rp"/> function
        /// should be hidden and represented in the parent column.
        /// Overriding is allowed in derived classes.
        /// </summary>
        protected virtual bool IsSeparateColumnForDisplay(AggregateFunction rp)
        {
            return rp == AggregateFunction.Percent;
        }

        public AggregateFunction SupportedFunctions
        {
            get { return supportedFunctions; }
            set { supportedFunctions = value; }
        }

        public AggregateFunction DefaultFucntions
        {
            get { return defaultFucntions; }
            set { defaultFucntions = value; }
        }

        internal override void SetDefaults()
        {
            SetDefaultFunctions();
        }

        /// <summary>
        /// Rebuilds Functions with one item per single-bit AggregateFunction value that lies in
        /// SupportedFunctions. Each item is titled by its abbreviation and enabled when it also
        /// lies in DefaultFucntions. Existing items and their enabled state are discarded.
        /// </summary>
        public void SetDefaultFunctions()
        {
            // Assigning a non-null collection through the setter does not trigger the setter's
            // null-reset path.
            if (Functions == null)
            {
                Functions = new AggregateFunctionItemCollection();
            }
            Functions.Clear();

            foreach (var e in Enum.GetValues(typeof(AggregateFunction)))
            {
                AggregateFunction item = (AggregateFunction)e;
                if (IsFunctionMatched(item, SupportedFunctions))
                {
                    Functions.Add(item, EnumUtils.GetAbbreviation<AggregateFunction>(item), IsFunctionMatched(item, DefaultFucntions));
                }
            }
        }

        /// <summary>
        /// A value qualifies only if it shares a bit with the mask and is itself a single flag, so
        /// zero and multi-bit composite values never become items.
        /// </summary>
        private bool IsFunctionMatched(AggregateFunction vr, AggregateFunction supported)
        {
            return (vr & supported) != 0 && Arith.IsPowerOfTwo((ulong)vr);
        }

        internal override Type[] GetColumnPropertyTypes()
        {
            return base.GetColumnPropertyTypes();
        }

        /// <summary>
        /// Base masks; ActionWithinExtender's constructor replaces both before SetDefaults uses
        /// them.
        /// </summary>
        private AggregateFunction supportedFunctions = AggregateFunction.MinMaxAvgSum;
        private AggregateFunction defaultFucntions = AggregateFunction.MinMaxAvg;

        public AggregateFunctionItemCollection Functions
        {
            get { return functions; }
            set
            {
                functions = value;
                // Assigning null restores the default set, so the setter never leaves Functions
                // null.
                if (functions == null) { SetDefaultFunctions(); }
            }
        }
        private AggregateFunctionItemCollection functions = new AggregateFunctionItemCollection();

        /// <summary>
        /// Merges header rows bottom-up. When a row has as many cells as the row above it, each
        /// upper cell takes over the lower cell's data column, reference column and format while
        /// keeping its own title, and the lower row is removed. Example: one interval with one
        /// enabled function gives rows of 1, 1 and 1 cells. At i = 2 the function row folds into
        /// the interval row, then at i = 1 that row folds into the name row, leaving a single row.
        /// </summary>
        protected static void ShrinkHeaderRows(List<ColumnHeaderRow> rows)
        {
            for (int i = rows.Count - 1; i > 0; i--)
            {
                if (rows[i].Cells.Count == rows[i - 1].Cells.Count)
                {
                    for (int j = 0; j < rows[i].Cells.Count; j++)
                    {
                        rows[i - 1][j].DataColumnName = rows[i][j].DataColumnName;
                        rows[i - 1][j].RefColumnName = rows[i][j].RefColumnName;
                        rows[i - 1][j].Format = rows[i][j].Format;
                    }
                    rows.Remove(rows[i]);
                }
            }
        }
    }

    /// <summary>
    /// This extender allows to configure how many (or what part of) calls
    /// went above/below the specific state change (each consider separatly).
    /// It is responsible for creating columns.
    /// 
    /// </summary>
    [System.Reflection.ObfuscationAttribute(ApplyToMembers = true, Feature = "renaming")]
    internal class ActionWithinExtender : AbstractAggregationExtender, IIntervalBucketExtender
    {
        protected delegate string GenerateColumnName(int interval, AggregateFunction function);
        
        /// <summary>
        /// The masks are narrowed here, before SetDefaults builds Functions from them;
        /// FillIntervalColumns handles only Count and Percent.
        /// </summary>
        public ActionWithinExtender()
        {
            SupportedFunctions = AggregateFunction.PrcCnt;
            DefaultFucntions = AggregateFunction.Count;
        }

        /// <summary>
        /// Stays null until Intervals is assigned or SetDefaultIntervals runs; every per-interval
        /// loop reads its Count.
        /// </summary>
        private BucketIntervalCollection intervals;

        /// <summary>
        /// Returns Column name - the column to apply interval statistics to.
        /// </summary>
        internal string IntervalColumnName
        {
            get { return ReportColumn.ColumnAlias; }
        }
        public string ActionColumnName { get; set; }

        protected string GetColumnName(int intervalIndex, AggregateFunction repr)
        {
            // Example: interval index 2 with Count gives the full column name for
            // "INTERVAL2_Count".
            return GetFullColumnName(string.Format("INTERVAL{0}_{1}", intervalIndex, repr));
        }

        internal override DataColumn[] GetColumnsToCreate()
        {
            return GetColumnsToCreate(GetColumnName);
        }

        /// <summary>
        /// Creates one column per interval and per function in FunctionsToCalc, in interval-major
        /// order. Percent columns are float and the rest int. In debug mode each Count column is
        /// followed by its references column.
        /// </summary>
        protected DataColumn[] GetColumnsToCreate(GenerateColumnName getColName)
        {
            List<DataColumn> result = new List<DataColumn>();
            for (int i = 0; i < Intervals.Count; i++)
            {
                // for each aggregate function in FunctionsToCalc
                foreach (AggregateFunctionItem f in FunctionsToCalc)
                {
                    Type type = f.Function == AggregateFunction.Percent ? typeof(float) : typeof(int);
                    DataColumn currentColumn = new DataColumn(getColName(i, f.Function), type) { DefaultValue = 0 };
                    result.Add(currentColumn);
                    if (GD.IsDebugMode && f.Function == AggregateFunction.Count)
                    {
                        result.Add(CreateExternalReferencesColumn(currentColumn.ColumnName + REFERENCE_POSTFIX));
                    }
                }
            }
            return result.ToArray();
        }

        internal override void FillDataTabelColumns(SmartRow r)
        {
            // A row counts only when its action column holds a positive integer; otherwise every
            // interval gets 0.
            bool match = (r.AsInt(ActionColumnName) > 0);
            FillIntervalColumns(r, match, GetColumnName);
        }

        protected void FillIntervalColumns(SmartRow r, bool matched, GenerateColumnName getColName)
        {
            for (int i = 0; i < Intervals.Count; i++)
            {
                int value = r.AsInt(ReportColumn.ColumnAlias);
                // Bounds are inclusive and the value must also be positive, so a zero value
                // matches no interval, not even one starting at 0. Example with the default
                // intervals: 45 sets 1 only in the 31–60 columns, and 150 only in the last.
                bool matchInterval = matched && (value > 0 && value >= Intervals[i].Start && value <= Intervals[i].End);

                foreach (AggregateFunctionItem f in FunctionsToCalc)
                {
                    AggregateFunction repr = f.Function;

                    switch (repr)
                    {
                        case AggregateFunction.Count:
                        case AggregateFunction.Percent:
                            // Count and Percent both store 1 or 0 per row; Percent becomes a ratio
                            // only after the group sums, in FinalizeIntervalCalculations.
                            r[getColName(i, f.Function)] = matchInterval ? 1 : 0;
                            break;
                        default:
                            Debug.Assert(false, "unknown representation");
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Three rows: the display name, one title per interval, then one cell per enabled function
        /// under each interval. ShrinkHeaderRows then removes any level that splits nothing.
        /// </summary>
        internal override void CreateHeaderRows()
        {
            List<ColumnHeaderRow> rows = new List<ColumnHeaderRow>(3);
            for (int i = 0; i < rows.Capacity; i++)
                rows.Add(new ColumnHeaderRow());

            rows[0].AddCell(ReportColumn.DisplayName);

            CreateIntervalHeaderRows(rows, 1, GetColumnName);

            ShrinkHeaderRows(rows);

            HeaderRows = rows;
        }

        protected void CreateIntervalHeaderRows(List<ColumnHeaderRow> rows, int startingRowIndex, GenerateColumnName getColName)
        {
            for (int i = 0; i < Intervals.Count; i++)
            {
                rows[startingRowIndex].AddCell(Intervals[i].Title);

                // Headers use only enabled functions, while data columns come from
                // FunctionsToCalc, so a disabled Count is computed but gets no header cell.
                foreach (AggregateFunctionItem f in FunctionsToCalc.Where(f => f.Enabled))
                {
                    ColumnHeaderCell cell = rows[startingRowIndex + 1].AddCell(f.Title, getColName(i, f.Function));
                    cell.RefColumnName = cell.DataColumnName + REFERENCE_POSTFIX;
                    if (f.Function == AggregateFunction.Percent)
                    {
                        cell.Format = new PercentFormat();
                    }
                    else
                    {
                        NumberFormat fr =
                            new NumberFormat();
                        fr.DecimalDigits = 0;
                        fr.UseLocale = false;
                        cell.Format = fr;
                    }
                }
            }
        }

        internal override void SetDefaults()
        {
            SetDefaultIntervals();
            SetDefaultFunctions();
        }

        internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
        {
            CalculateIntervalTotals(groupRow, childRow, GetColumnName);
        }

        /// <summary>
        /// Adds each child's per-interval values into the group row. Percent columns are also
        /// summed as raw counts here, and FinalizeIntervalCalculations later divides them.
        /// </summary>
        protected void CalculateIntervalTotals(SmartRow groupRow, SmartRow childRow, GenerateColumnName getColName)
        {
            for (int i = 0; i < Intervals.Count; i++)
            {
                foreach (AggregateFunctionItem f in FunctionsToCalc)
                {
                    string column = getColName(i, f.Function);
                    groupRow[column] = groupRow.AsInt(column) + childRow.AsInt(column);
                    if (GD.IsDebugMode && f.Function == AggregateFunction.Count)
                    {
                        SumReferences(groupRow, childRow, column, column + REFERENCE_POSTFIX);
                    }
                }
            }
        }

        internal override void FinalizeCalculations(SmartRow row)
        {
            // The denominator is the row's own action column value. Example: a Percent column
            // summed to 3 with a denominator of 12 becomes 0.25. A zero denominator yields 0
            // instead of a division.
            FinalizeIntervalCalculations(row, row.AsInt(ActionColumnName), GetColumnName);
        }

        protected void FinalizeIntervalCalculations(SmartRow row, int denominator, GenerateColumnName getColName)
        {
            for (int i = 0; i < Intervals.Count; i++)
            {
                foreach (AggregateFunctionItem f in FunctionsToCalc)
                {
                    string column = getColName(i, f.Function);
                    if (f.Function == AggregateFunction.Percent)
                    {
                        if (denominator == 0)
                            row[column] = 0.0;
                        else
                            row[column] = row.AsFloat(column)
                                    / denominator;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a list of functions that should be calculated for each bucket.
        /// </summary>
        protected AggregateFunctionItem[] FunctionsToCalc
        {
            get
            {
                // Count is always included, even when disabled, so its column and its debug
                // references column exist whatever the selection.
                AggregateFunctionItem[] retval = Functions.Where(
                    f => f.Enabled || f.Function == AggregateFunction.Count).ToArray();
                return retval;
            }
        }

        public BucketIntervalCollection Intervals
        {
            get { return intervals; }
            set { intervals = value; }
        }

        public void SetDefaultIntervals()
        {
            if (intervals == null)
            {
                intervals = new BucketIntervalCollection();
            }
            intervals.Clear();
            // Default buckets, with int.MaxValue marking the open-ended last one; their generated
            // titles are "≤ 30", "31 - 60", "61 - 120" and "121 ≥".
            intervals.AddRange(new BucketInterval[] {
                new BucketInterval(0, 30),
                new BucketInterval(31, 60),
                new BucketInterval(61, 120),
                new BucketInterval(121, int.MaxValue) });

        }
    }
}
