using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    /// <summary>
    /// Aggregate functions:
    ///  Percent - devides every value in the column incuding the value in totalColumnNames by a total
    ///  Count - only adds a column with Zero values and displays how many rows under this row have value specified by a second level row sort,
    ///          for example in a session report if you sort first by size and second level by direction
    ///          every size group (first level group) will have a new column with how many rows in direction sort with this size value.
    /// </summary>
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class PercentExtender : AbstractAggregationExtender
    {
        public PercentExtender()
        {
            SupportedFunctions = AggregateFunction.PrcCnt;
            DefaultFucntions = AggregateFunction.Count;
        }

        /// <summary>
        /// Total column names are split on commas with empty entries dropped. They are trimmed only
        /// when used, in FinalizeCalculations. The getter requires the setter to have run, and the
        /// setter rejects null.
        /// </summary>
        string[] totalCoumnNamesArr;
        public string TotalColumnNames
        {
            get { return String.Join(",", totalCoumnNamesArr); }
            set { totalCoumnNamesArr = value.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries); }
        }

        public string ValueColumnName
        {
            get { return ReportColumn.ColumnAlias; }
        }

        internal override DataColumn[] GetColumnsToCreate()
        {
            var list = new List<DataColumn>();
            foreach (var item in SelectedFunctions)
            {
                // Percent ends up holding a fraction after FinalizeCalculations, so it needs
                // float. Count stays a whole number.
                Type type = (item.Function == AggregateFunction.Percent) ? typeof(float) : typeof(int);
                DataColumn column = new DataColumn(base.GetDataColumnName(item.Function), type);
                //this is absolutly necessary otherwise you get data base exception
                //when flushing data into data base
                column.DefaultValue = 0;
                list.Add(column);
                // The references column is added only in debug mode and only for Count.
                if (GD.IsDebugMode && item.Function == AggregateFunction.Count)
                {
                    list.Add(base.CreateExternalReferencesColumn(column.ColumnName + REFERENCE_POSTFIX));
                }
            }
            return list.ToArray();
        }

        internal override void FillDataTabelColumns(SmartRow r)
        {
            foreach (var item in SelectedFunctions)
            {
                // Every selected function column starts as this row's own value. Group rows then
                // sum these values from their children.
                r[GetDataColumnName(item.Function)] = r.AsInt(ValueColumnName);
            }
        }

        internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
        {
            foreach (var item in SelectedFunctions)
            {
                var dataColumnName = GetDataColumnName(item.Function);
                switch (item.Function)
                {
                    case AggregateFunction.Count:
                        groupRow[dataColumnName] = groupRow.AsInt(dataColumnName) + childRow.AsInt(dataColumnName);
                        if (GD.IsDebugMode)
                        {
                            SumReferences(groupRow, childRow, dataColumnName, dataColumnName + REFERENCE_POSTFIX);
                        }
                        break;
                    case AggregateFunction.Percent:
                        groupRow[dataColumnName] = groupRow.AsInt(dataColumnName) + childRow.AsInt(dataColumnName);
                        break;
                }
            }
        }

        /// <summary>
        /// Only Percent needs finalizing. Count is already complete after summing. Finalizing a row
        /// twice would divide it twice.
        /// </summary>
        internal override void FinalizeCalculations(SmartRow row)
        {
            foreach (var item in SelectedFunctions)
            {
                var columnName = GetDataColumnName(item.Function);
                switch (item.Function)
                {
                    case AggregateFunction.Percent:
                        // The total is the sum of the named total columns on the same row, and the
                        // result is a fraction, not times 100. For example, a value of 25 with
                        // totals 60 and 40 gives 25 / 100 = 0.25.
                        float total = (from c in totalCoumnNamesArr
                                       select row.AsFloat(c.Trim())).Sum();
                        // A zero total yields 0 rather than the Infinity or NaN that float
                        // division would give.
                        if (total != 0)
                        {
                            row[columnName] = row.AsFloat(columnName) / total;
                        }
                        else
                        {
                            row[columnName] = 0.0;
                        }
                        break;
                }
            }
        }
    }
}
