/*
 * Treats a report column as a plain integer count. It adds no extra data columns and needs no
 * per-row fill or finalize step. Group totals are built by adding each child row's integer value
 * into the group row. The header is a single row with one cell bound to the column alias and
 * formatted as an integer.
 */
using System.Collections.Generic;
using System.Data;
using FastReport;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [System.Reflection.Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class NumericExtender : ICCBaseExtender
    {
        /// <summary>
        /// The value is read straight from the column named by the alias, so no helper columns are
        /// needed and an empty array is returned.
        /// </summary>
        internal override DataColumn[] GetColumnsToCreate()
        {
            return new DataColumn[0];
        }

        internal override void FillDataTabelColumns(SmartRow r)
        {
            //nothing to do here
        }

        internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
        {
            // Summing reads both cells through AsInt. For example, with a running group value of 7
            // and a child value of 5, the group cell becomes 12 after this call.
            groupRow[ReportColumn.ColumnAlias] = groupRow.AsInt(ReportColumn.ColumnAlias) + childRow.AsInt(ReportColumn.ColumnAlias);
        }

        internal override void FinalizeCalculations(SmartRow row)
        {
            //nothing to do here
        }

        internal override void CreateHeaderRows()
        {
                List<ColumnHeaderRow> hr = new List<ColumnHeaderRow>(1);
                for (int i = 0; i < hr.Capacity; i++)
                {
                    hr.Add(new ColumnHeaderRow());
                }
                // Only one header row is built (capacity 1), and its cell is tied to ColumnAlias
                // so the value column lines up under the display name.
                ColumnHeaderCell hc = hr[0].AddCell(ReportColumn.DisplayName, ReportColumn.ColumnAlias);
                ApplyCellFormat(hc, typeof(int));
                this.HeaderRows = hr;
        }

        internal override void SetDefaults()
        {
            //nothing to do here
        }

        internal override void PostProcessTable(SmartTable t)
        {
            base.PostProcessTable(t);
        }
    }
}
