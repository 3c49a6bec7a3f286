/*
 * Produces a single Count column for a report column: each row's count is that column's own
 * integer value, group rows add up their children, and the header shows the display name above one
 * Count cell. No finalizing or default settings are needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MXreport.ReportDataView;
using System.Data;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    /// <summary>
    /// This extender is used in Agent Session Time -> Daily Volume report.
    /// It calculates Sum of all sessions of each Agent in each ACD group.
    /// </summary>
    internal class EventCountExtender : ICCBaseExtender
    {
        #region Abstract members realization

        internal override DataColumn[] GetColumnsToCreate()
        {
            var columns = new DataColumn[]
            {
                new DataColumn(GetFullColumnName(AggregateFunction.Count.ToString()), typeof(int))
            };
            return columns;
        }

        internal override void FillDataTabelColumns(SmartRow r)
        {
            string countColumn = GetFullColumnName(AggregateFunction.Count.ToString());
            // The count copies the row's own value rather than counting 1 per row, so a row
            // holding 4 contributes 4 to its group.
            r[countColumn] = r.AsInt(ReportColumn.ColumnAlias);
        }

        internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
        {
            string countColumn = GetFullColumnName(AggregateFunction.Count.ToString());
            // Running sum: each child row's count is added to the group's.
            groupRow[countColumn] = groupRow.AsInt(countColumn) + childRow.AsInt(countColumn);
        }

        internal override void FinalizeCalculations(SmartRow row)
        {
        }

        internal override void CreateHeaderRows()
        {
            List<ColumnHeaderRow> rows = new List<ColumnHeaderRow>(2);
            for (int i = 0; i < rows.Capacity; i++)
                rows.Add(new ColumnHeaderRow());

            rows[0].AddCell(ReportColumn.DisplayName);

            ColumnHeaderCell cell = new ColumnHeaderCell();
            cell.Title = AggregateFunction.Count.ToString();
            cell.DataColumnName = GetFullColumnName(AggregateFunction.Count.ToString());
            cell.RefColumnName = cell.DataColumnName + REFERENCE_POSTFIX;
            ApplyCellFormat(cell, AggregateFunction.Count);
            rows[1].AddCell(cell);

            HeaderRows = rows;
        }

        internal override void SetDefaults()
        {
        }

        #endregion
    }
}
