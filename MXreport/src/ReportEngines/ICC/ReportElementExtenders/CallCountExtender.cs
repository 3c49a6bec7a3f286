/*
 * Counts calls per direction for a report column. For each enabled entry in CallDirections it
 * declares an integer column, fills it on data rows from the SYS_ outcome counters, adds child
 * counts into group rows and gives it a cell in the second header row. The enabled set is re-read
 * at every step, so the steps agree on column names only while CallDirections is left unchanged
 * between them; when GD.IsDebugMode is set, each count also gets a reference column.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;
using MXreport.ReportDataView;

namespace MXreport.ReportEngines.ICC.ReportElementExtenders
{
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    class CallCountExtender : ICCBaseExtender, ICallDirectionExtender
    {
        private CallDirectionItemCollection callDirections = new CallDirectionItemCollection();

        internal override DataColumn[] GetColumnsToCreate()
        {
            List<DataColumn> columns = new List<DataColumn>();

            foreach (CallDirectionItem cdi in SelectedCallDirections)
            {
                DataColumn dataCol = new DataColumn(GetColumnName(cdi.Direction), typeof(int));
                dataCol.DefaultValue = 0;
                columns.Add(dataCol);

                if (GD.IsDebugMode)
                    columns.Add(CreateExternalReferencesColumn(GetRefColumnName(cdi.Direction)));
            }

            return columns.ToArray();
        }

        IEnumerable<CallDirectionItem> SelectedCallDirections
        {
            get
            {
                // Deferred query, run again on every enumeration, so it reflects the current list
                // and its Enabled flags at that moment.
                return from x in CallDirections where x.Enabled select x;
            }
        }

        private string GetColumnName(CallDirection direction)
        {
            return GetFullColumnName(direction.ToString());
        }

        private string GetRefColumnName(CallDirection direction)
        {
            return GetColumnName(direction) + REFERENCE_POSTFIX;
        }

        internal override void FillDataTabelColumns(SmartRow r)
        {
            foreach (CallDirectionItem cdi in SelectedCallDirections)
            {
                string colName = GetColumnName(cdi.Direction);

                switch (cdi.Direction)
                {
                    case CallDirection.Inbound:
                        // Inbound is the sum of five outcome counters; e.g. answered 5, abandoned
                        // 2, dropped 1, overflowed 0 and ACB requested 1 give 9.
                        r[colName] = r.AsInt("SYS_ANSWERED") + r.AsInt("SYS_ABANDONED") + r.AsInt("SYS_DROPPED") +
                            r.AsInt("SYS_OVERFLOWED") + r.AsInt("SYS_ACB_REQUESTED");
                        break;
                    case CallDirection.Outbound:
                        r[colName] = r.AsInt("SYS_OUTBOUND");
                        break;
                    case CallDirection.Total:
                        // Total is the inbound sum plus SYS_OUTBOUND; with the numbers above and 3
                        // outbound it is 12.
                        r[colName] = r.AsInt("SYS_ANSWERED") + r.AsInt("SYS_ABANDONED") + r.AsInt("SYS_DROPPED") +
                            r.AsInt("SYS_OVERFLOWED") + r.AsInt("SYS_ACB_REQUESTED") + r.AsInt("SYS_OUTBOUND");
                        break;
                }
            }
        }

        internal override void CalculateTotals(SmartRow groupRow, SmartRow childRow)
        {
            foreach (CallDirectionItem cdi in SelectedCallDirections)
            {
                string colName = GetColumnName(cdi.Direction);
                // Group values are running sums: each call adds one child's count, so children of
                // 4 and 6 raise the group by 10.
                groupRow[colName] = groupRow.AsInt(colName) + childRow.AsInt(colName);

                if (GD.IsDebugMode)
                    SumReferences(groupRow, childRow, colName, GetRefColumnName(cdi.Direction));
            }
        }

        internal override void FinalizeCalculations(SmartRow row)
        {  }

        internal override void CreateHeaderRows()
        {
            // The loop runs to Capacity (2) because the list is still empty here; row 0 carries
            // the column's display name, and row 1 gets one cell per enabled direction, titled by
            // the item's Title and bound to its data column.
            List<ColumnHeaderRow> hrs = new List<ColumnHeaderRow>(2);
            for (int i = 0; i < hrs.Capacity; i++)
                hrs.Add(new ColumnHeaderRow());

            hrs[0].AddCell(ReportColumn.DisplayName);

            foreach (CallDirectionItem cdi in SelectedCallDirections)
            {
                ColumnHeaderCell cell = hrs[1].AddCell(cdi.Title, GetColumnName(cdi.Direction));

                if (GD.IsDebugMode)
                    cell.RefColumnName = GetRefColumnName(cdi.Direction);

                ApplyCellFormat(cell, typeof(int));
            }

            HeaderRows = hrs;
        }

        internal override void SetDefaults()
        {
            SetDefaultCallDirections();
        }

        public CallDirectionItemCollection CallDirections
        {
            get { return callDirections; }
            set
            {
                callDirections = value;
                // Assigning null never leaves the property null: the setter at once replaces it
                // with the three default directions.
                if (callDirections == null)
                    SetDefaultCallDirections();
            }
        }

        public void SetDefaultCallDirections()
        {
            // When reached from the setter with null, this assignment passes a non-null value back
            // through the setter, so it does not recurse again.
            if (CallDirections == null)
                CallDirections = new CallDirectionItemCollection();

            CallDirections.Clear();
            // Default titles come from each direction's enum abbreviation, and all three start
            // enabled.
            CallDirections.Add(CallDirection.Inbound, true);
            CallDirections.Add(CallDirection.Outbound, true);
            CallDirections.Add(CallDirection.Total, true);
        }
    }
}
