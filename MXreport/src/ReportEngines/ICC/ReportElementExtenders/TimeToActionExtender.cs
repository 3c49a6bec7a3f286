using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    /// <summary>
    /// Minimum, maximum, average and total of the column's seconds (a time until an action, such
    /// as the time to answer) over the rows where the action took place, i.e. where the column
    /// named by ActionColumnName is positive. The average divides the total by the action count.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class TimeToActionExtender : AbstractAggregationExtender, ISecondsDisplayFormat
    {
        /// <summary>
        /// Counter column telling whether a row's action took place, e.g. SYS_ANSWERED.
        /// </summary>
        public string ActionColumnName { get; set; }

        public SecondsDisplayFormat DisplayFormat { get; set; } = SecondsDisplayFormat.HH_MM_SS;

        public IEnumerable<SecondsDisplayFormat> GetSupportedSecondsDisplayFormats()
        {
            return (SecondsDisplayFormat[])Enum.GetValues(typeof(SecondsDisplayFormat));
        }

        internal override DataColumn[] GetColumnsToCreate()
        {
            return GetAggregateTimeColumnsToCreate(GetDataColumnName).ToArray();
        }

        internal override void FillDataTabelColumns(SmartRow r)
        {
            if (r.AsInt(ActionColumnName) > 0)
                FillAggregateTimeColumns(r, GetDataColumnName);
        }

        internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
        {
            CalculateAggregateTimeTotals(groupRow, childRow, GetDataColumnName);
        }

        internal override void FinalizeCalculations(SmartRow row)
        {
            FinilizeAggregateTimeCalculations(row, row.AsFloat(ActionColumnName), GetDataColumnName);
        }

        /// <summary>
        /// One column per selected function; the minimum starts at int.MaxValue, so rows without
        /// the action never lower it.
        /// </summary>
        protected IEnumerable<DataColumn> GetAggregateTimeColumnsToCreate(GenerateAggregationColumnName getColName)
        {
            return SelectedFunctions.Select(f => new DataColumn(getColName(f.Function), f.Function == AggregateFunction.Avg ? typeof(float) : typeof(int))
            {
                DefaultValue = f.Function == AggregateFunction.Min ? int.MaxValue : 0
            });
        }

        /// <summary>
        /// A row's own time is its minimum, maximum and total; the average column holds the total
        /// until the calculations are finalized.
        /// </summary>
        protected void FillAggregateTimeColumns(SmartRow r, GenerateAggregationColumnName getColName)
        {
            foreach (AggregateFunctionItem f in SelectedFunctions)
                r[getColName(f.Function)] = r.AsInt(ReportColumn.ColumnAlias);
        }

        protected void CalculateAggregateTimeTotals(SmartRow groupRow, SmartRow childRow, GenerateAggregationColumnName getColName)
        {
            foreach (AggregateFunctionItem f in SelectedFunctions)
            {
                string column = getColName(f.Function);
                long group = groupRow.AsLong(column), child = childRow.AsLong(column);
                switch (f.Function)
                {
                    case AggregateFunction.Min: groupRow[column] = (int)Math.Min(group, child); break;
                    case AggregateFunction.Max: groupRow[column] = (int)Math.Max(group, child); break;
                    case AggregateFunction.Avg: groupRow[column] = groupRow.AsFloat(column) + childRow.AsFloat(column); break;
                    default: groupRow[column] = (int)(group + child); break;
                }
            }
        }

        /// <summary>
        /// The average becomes total / <paramref name="calls"/>; without calls the average and an
        /// untouched minimum are 0.
        /// </summary>
        protected void FinilizeAggregateTimeCalculations(SmartRow row, float calls, GenerateAggregationColumnName getColName)
        {
            foreach (AggregateFunctionItem f in SelectedFunctions)
            {
                string column = getColName(f.Function);
                if (f.Function == AggregateFunction.Avg)
                    row[column] = calls == 0 ? 0f : row.AsFloat(column) / calls;
                else if (f.Function == AggregateFunction.Min && row.AsInt(column) == int.MaxValue)
                    row[column] = 0;
            }
        }
    }
}
