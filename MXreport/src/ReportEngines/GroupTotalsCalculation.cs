using System;
using System.Collections.Generic;
using System.Linq;
using Cyronex.Utils.DbUtils;

namespace MXreport.ReportEngines
{
    /// <summary>
    /// Specifies how to treat grouped rows
    /// </summary>
    public abstract class TotalsCalculator
    {
        public ReportColumn GroupedColumn { get; private set; }
        public object Value { get; set; }

        public SmartRow Row { get; set; }

        /// <summary>
        /// Columns that are need to be calculated for a particular GroupedColumn. Most time it will be all displayed columns.
        /// </summary>
        public ReportColumn[] ColumnsToCalc { get; private set; }

        public TotalsCalculator(ReportColumn groupedColumn, ReportColumn[] columnsToCalculate)
        {
            GroupedColumn = groupedColumn;
            ColumnsToCalc = columnsToCalculate;
        }

        /// <summary>
        /// This function is called when all values have been aggregated and the row is ready to be added to main table
        /// </summary>
        public abstract void AggregationCompleted(SmartRow row);

        /// <summary>
        /// This function is called for each data row coming from database and should aggregate values for this calculator. The data row belongs to lowest group, 
        /// so lower group calculators (with less depth level) would want to copy whole data row or individual fields to add to it.
        /// </summary>
        /// <param name="row">Data row to aggregate</param>
        public abstract void AggregateValues(SmartRow row);

        /// <summary>
        /// Copies summary value from one group to another, Require destination as TotalsCalculator instead of base type to access certain internal 
        /// properties of concrete classes
        /// </summary>
        public abstract void CopyValuesToParentGroup(TotalsCalculator dest);

        public virtual void ClearAll()
        {
            Row = null;
            Value = null;
        }
    }

    /// <summary>
    /// Records when value changed for this grouped column for the last entry to calculateTotals call
    /// </summary>
    public class GroupInfoList<T> : List<T> where T: TotalsCalculator
    {
    }

    public static class GroupTotalsCalculation
    {
        public static SmartTable Calculate(SmartTable table, List<TotalsCalculator> info, DateTime startDate, DateTime endDate, DateTime startTime, DateTime endTime)
        {
            SmartTable result = table.Clone();

            int oldIndex = 0;

            if (info.Count == 0)
                return result;

            foreach (var row in table.Rows)
            {
                for (int i = 0; i < info.Count; i++)
                {
                    //we have to make exception for null columns
                    if (!info[i].Value.ColumnEqual(row[info[i].GroupedColumn.ColumnAlias]))
                    {
                        // Open groups from the previously changed depth up to this depth are
                        // closed first, so their totals are passed to their parents before new
                        // rows start.
                        CalculateGroupTotals(info, oldIndex, i);
                        oldIndex = i;
                        info[i].Row = result.NewRow();
                        info[i].Value = row[info[i].GroupedColumn.ColumnAlias];
                        result.Rows.Add(info[i].Row);
                        //filling grouped columns
                        info[i].Row["SYS_LEVEL"] = (long)oldIndex;
                        for (int j = 0; j <= i; j++)
                        {
                            info[i].Row[info[j].GroupedColumn.ColumnAlias] = row[info[j].GroupedColumn.ColumnAlias];
                        }
                    }
                }
                // Only the innermost calculator sees raw rows; outer levels get values through
                // CopyValuesToParentGroup when inner groups close.
                info.Last().AggregateValues(row);
            }

            bool hasDateColumn = false;
            bool hasTimeColumn = false;

            string dateClmn = null;

            string timeClmn = null;

            for (int i = 0; i < info.Count; i++)
            {                                               
                if (info[i].GroupedColumn.DisplayName == "Date")
                {
                    hasDateColumn = true;                    
                    dateClmn = info[i].GroupedColumn.ColumnAlias;
                }

                else if (info[i].GroupedColumn.DisplayName == "Hour")
                {
                    hasTimeColumn = true;                  
                    timeClmn = info[i].GroupedColumn.ColumnAlias;
                }
            }

            // Filtering applies only when the time window runs past midnight, e.g. 22:00 to 06:00,
            // and rows are grouped by both the Date and Hour columns.
            if (startTime.TimeOfDay > endTime.TimeOfDay && hasDateColumn && hasTimeColumn)
            {
                result = AdjustNextDayFormat(result, startDate, endDate, startTime, endTime, dateClmn, timeClmn);
            }

            // Final flush closes every group still open down to the outermost level after the last
            // row.
            CalculateGroupTotals(info, oldIndex, 0);
            return result;
        }

        private static SmartTable AdjustNextDayFormat(SmartTable arg, DateTime startDate, DateTime endDate, DateTime startTime, DateTime endTime, string dateClmn, string timeClmn)
        {
            TimeSpan startTimeSpan = startTime.TimeOfDay;
            TimeSpan endTimeSpan = endTime.TimeOfDay;

            SmartTable result = arg.Clone();

            foreach (SmartRow row in arg.Rows)
            {
                if (row[dateClmn] != null && row[timeClmn] != null && row[dateClmn].GetType() == typeof(DateTime) && row[timeClmn].GetType() == typeof(DateTime))
                {
                    DateTime dateInRow = ((DateTime)row[dateClmn]).Date;
                    DateTime nextDateInRow = dateInRow;

                    TimeSpan timeInRow = ((DateTime)row[timeClmn]).TimeOfDay;
                    TimeSpan nextTimeInRow = ((DateTime)row[timeClmn]).TimeOfDay;

                    // Rows on the start date keep only hours from the window start onward; rows on
                    // the end date keep only hours up to the window end.
                    bool displayDataOfFirstDay = dateInRow == startDate;
                    bool displayDataOfLastDay = nextDateInRow == endDate;

                    bool dateToBeDisplayed = !displayDataOfFirstDay && !displayDataOfLastDay;
                    bool removeTheDate = false;

                    if (dateToBeDisplayed)
                    {
                        // On days between start and end, hours in the gap between window end and
                        // window start are dropped.
                        removeTheDate = timeInRow < startTimeSpan && timeInRow > endTimeSpan && nextTimeInRow < startTimeSpan && nextTimeInRow > endTimeSpan;
                    }

                    else if (displayDataOfFirstDay)
                    {
                        removeTheDate = timeInRow < startTimeSpan;
                    }

                    else if (displayDataOfLastDay)
                    {
                        removeTheDate = nextTimeInRow > endTimeSpan;
                    }

                    if (!removeTheDate)
                    {
                        result.Rows.Add(row);
                    }
                }
                else if (row[dateClmn] != null && row[dateClmn].GetType() == typeof(DateTime))
                {
                    result.Rows.Add(row);
                }
            }
            return result;
        }

        public static void CalculateGroupTotals(List<TotalsCalculator> info, int groupIndexFrom, int groupIndexTo)
        {
            for (int i = groupIndexFrom; i >= groupIndexTo; i--)
            {
                if (info[i].Row != null)
                {
                    info[i].AggregationCompleted(info[i].Row);
                    // The top level has no parent, so its totals are only completed.
                    if (i != 0)
                        info[i].CopyValuesToParentGroup(info[i - 1]);
                    info[i].ClearAll();
                }
            }
        }
    }
}
